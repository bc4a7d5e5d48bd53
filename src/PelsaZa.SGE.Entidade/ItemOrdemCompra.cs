/*
 * Persists one product line of a purchase order with its code, its unit price and its pending and
 * received quantities. A collection comes with it that lists the lines of an order.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A product item of a purchase order.
	/// </summary>
	public class ItemOrdemCompra : TelosPersistentObject
	{
		public ItemOrdemCompra(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		/// <summary>
		/// The pending and received quantities are two stored decimals, and nothing here keeps
		/// their sum equal to any ordered quantity.
		/// </summary>
		public decimal QuantidadePendente { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal QuantidadeRecebida { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorUnitario { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public OrdemCompra OrdemCompra { get { return Referencia<OrdemCompra>(); } set { Atribuir(value); } }
	}

	public class ItensOrdemCompra : TelosPersistentCollection<ItemOrdemCompra>
	{
		public ItensOrdemCompra(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByOrdemCompra(params object[] argumentos) { Filtrar(argumentos); }
	}
}
