using System;
using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Interface.CarvaoNFSv
{
	/// <summary>
	/// The interface between the charcoal module and the invoices.
	/// </summary>
	public class InterfaceCarvaoNotasFiscais : TelosControlSv
	{
		public InterfaceCarvaoNotasFiscais(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		public void RefletirCancelamentoNotaFiscalCarvao(NotaFiscalEntrada nfe)
		{
			throw new NotImplementedException();
		}
	}
}
