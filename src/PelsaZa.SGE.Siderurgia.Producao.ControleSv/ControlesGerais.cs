using PelsaZa.SGE.Entidade;
using PelsaZa.SGE.Siderurgia.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Producao.ControleSv
{
	/// <summary>
	/// General production rules.
	/// </summary>
	public class ControlesGerais : TelosControlSv
	{
		public ControlesGerais(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// Posts the quantity as delivered on the sales order item the heat was made for; a
		/// negative quantity undoes it. A heat made for no order posts nothing.
		/// </summary>
		public void BaixadePedido(Corrida corrida, decimal quantidade)
		{
			this.BaixarItemPedido(corrida.ItemPedidoCorrida, quantidade);
		}

		/// <summary>
		/// The same for the sales order item the lot was made for.
		/// </summary>
		public void BaixadePedido(Lote lote, decimal quantidade)
		{
			this.BaixarItemPedido(lote.ItemPedidoLote, quantidade);
		}

		private void BaixarItemPedido(ItemPedidoProduto itemPedido, decimal quantidade)
		{
			if (itemPedido == null)
			{
				return;
			}
			itemPedido.Edit();
			itemPedido.QuantidadeEntregue += quantidade;
			itemPedido.Update();
		}
	}
}
