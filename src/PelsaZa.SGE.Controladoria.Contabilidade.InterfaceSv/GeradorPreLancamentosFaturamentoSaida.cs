using System;
using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Controladoria.Contabilidade.InterfaceSv
{
	/// <summary>
	/// Accounting pre-entries of outgoing invoices.
	/// </summary>
	public class GeradorPreLancamentosFaturamentoSaida : TelosControlSv
	{
		public GeradorPreLancamentosFaturamentoSaida(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		public void DesfazerPreLancamentoContabil(NotaFiscalSaida nfs)
		{
			throw new NotImplementedException();
		}
	}
}
