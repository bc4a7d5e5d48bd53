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

		/// <summary>
		/// Deletes the invoice's accounting pre-entries.
		/// </summary>
		public void DesfazerPreLancamentoContabil(NotaFiscalSaida nfs)
		{
			PreLancamentosContabeisNFS preLancamentos = new PreLancamentosContabeisNFS(this.telosPb);
			preLancamentos.FilterByNFSOrigem(nfs);
			preLancamentos.DeleteSet(false);
		}
	}
}
