/*
 * Persists one product line of a sales order, holding its order, product and variant, the
 * quantities billed and delivered, and a billing state kept as text. A collection comes with it
 * that lists the lines of an order.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A product item of a sales order.
	/// </summary>
	public class ItemPedidoProduto : TelosPersistentObject
	{
		public ItemPedidoProduto(TelosPersistenceBroker tpb) : base(tpb) { }

		public int AutoID { get { return AutoId; } set { AutoId = value; } }
		/// <summary>
		/// QtdFaturada and QuantidadeFaturadaNF are separate decimals, and nothing here ties them
		/// to each other or to QuantidadeEntregue.
		/// </summary>
		public decimal QtdFaturada { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal QuantidadeFaturadaNF { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal QuantidadeEntregue { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// The billing state is a free string rather than a reference, so any text is accepted.
		/// </summary>
		public string SituacaoFaturamentoItemPedido { get { return Obter<string>(); } set { Atribuir(value); } }
		public Pedido PedidoItem { get { return Referencia<Pedido>(); } set { Atribuir(value); } }
		public Material ProdutoItem { get { return Referencia<Material>(); } set { Atribuir(value); } }
		public Variante VarianteItem { get { return Referencia<Variante>(); } set { Atribuir(value); } }
	}

	public class ItensPedidoProduto : TelosPersistentCollection<ItemPedidoProduto>
	{
		public ItensPedidoProduto(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByPedidoItem(params object[] argumentos) { Filtrar(argumentos); }
	}
}
