using PelsaZa.SGE.Entidade;
using PelsaZa.SGE.Siderurgia.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Producao.ControleSv
{
	/// <summary>
	/// Production lots.
	/// </summary>
	public class ControleLote : TelosControlSv
	{
		public ControleLote(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// Takes off each lot's balance the quantity by which the lot attends the invoice's
		/// product items.
		/// </summary>
		public void RetirarSaldoLote(NotaFiscalSaida nfs)
		{
			this.MovimentarSaldoLote(nfs, -1);
		}

		/// <summary>
		/// Puts back on each lot's balance what RetirarSaldoLote took off for the invoice.
		/// </summary>
		public void RecolocarSaldoLote(NotaFiscalSaida nfs)
		{
			this.MovimentarSaldoLote(nfs, 1);
		}

		private void MovimentarSaldoLote(NotaFiscalSaida nfs, int sinal)
		{
			foreach (ItemNFSProduto itemNFS in nfs.NotaFiscalDoItem)
			{
				foreach (AtendimentoLote atendimento in itemNFS.AtendimentosDoItemLote)
				{
					Lote lote = atendimento.LoteAtendimento;
					lote.Edit();
					lote.Saldo += sinal * atendimento.QuantidadeAtendida;
					lote.Update();
				}
			}
		}
	}
}
