using System;
using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv
{
	/// <summary>
	/// Posts the stock documents of invoices.
	/// </summary>
	public class ControleMovimentacaoNotaFiscal : TelosControlSv
	{
		public ControleMovimentacaoNotaFiscal(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		public void GerarMovimentacao(NotaFiscalEntrada nfe)
		{
			throw new NotImplementedException();
		}

		public void GerarMovimentacao(NotaFiscalSaida nfs)
		{
			throw new NotImplementedException();
		}

		public void GerarMovimentacaoNFEComplementar(NotaFiscalEntrada nfeComplementar, NotaFiscalEntrada nfeMae)
		{
			throw new NotImplementedException();
		}
	}
}
