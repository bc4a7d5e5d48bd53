/*
 * Persists one service line of an outgoing invoice. The line holds the invoice, the service and
 * the unit, keeps the origin order and order item as plain numbers, and stores quantity, price,
 * and the ICMS and ISS rates and values. The collection filters by invoice, service or unit,
 * selects quantity and values, and sorts by origin order.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A service item of an outgoing invoice.
	/// </summary>
	public class ItemNFSServico : TelosPersistentObject
	{
		public ItemNFSServico(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Exposes the base AutoId as a readable and writable property.
		/// </summary>
		public int AutoID { get { return AutoId; } set { AutoId = value; } }
		/// <summary>
		/// Both ICMS and ISS fields are carried here, and each rate and value is stored separately,
		/// with no calculation of one from another.
		/// </summary>
		public decimal AliquotaICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal AliquotaISS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal BaseCalculoICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// These are plain ints, not references, and nothing here checks that the order or order
		/// item numbers exist.
		/// </summary>
		public int ItemPedidoOrigem { get { return Obter<int>(); } set { Atribuir(value); } }
		public int PedidoOrigem { get { return Obter<int>(); } set { Atribuir(value); } }
		public decimal Quantidade { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorISS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorTotal { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorUnitario { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public NotaFiscalSaida NFSItem { get { return Referencia<NotaFiscalSaida>(); } set { Atribuir(value); } }
		public ServicoPadronizado ServicoItem { get { return Referencia<ServicoPadronizado>(); } set { Atribuir(value); } }
		public Unidade UnidadeItem { get { return Referencia<Unidade>(); } set { Atribuir(value); } }
	}

	public class ItensNFSServico : TelosPersistentCollection<ItemNFSServico>
	{
		public ItensNFSServico(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByNFSItem(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByServicoItem(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByUnidadeItem(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectNFSItem(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectQuantidade(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectValorTotal(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectValorUnitario(params object[] argumentos) { Selecionar(argumentos); }
		/// <summary>
		/// Orders by the stored origin order number, handing the arguments to the base untouched.
		/// </summary>
		public void SortByPedidoOrigem(params object[] argumentos) { Ordenar(argumentos); }
	}
}
