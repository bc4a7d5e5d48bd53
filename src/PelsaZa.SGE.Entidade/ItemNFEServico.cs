/*
 * Persists one service line of an incoming invoice, holding the invoice, the service, the unit and
 * the purchase order service item, along with quantity, prices, cost and ISS. A collection comes
 * with it that lists the lines of an invoice.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A service item of an incoming invoice; NFSItem is the invoice it belongs to.
	/// </summary>
	public class ItemNFEServico : TelosPersistentObject
	{
		public ItemNFEServico(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// The collection's FilterByNFSItem helper shares this property's name; the reference
		/// itself points to the incoming invoice type.
		/// </summary>
		public NotaFiscalEntrada NFSItem { get { return Referencia<NotaFiscalEntrada>(); } set { Atribuir(value); } }
		public ServicoPadronizado ServicoItem { get { return Referencia<ServicoPadronizado>(); } set { Atribuir(value); } }
		public Unidade UnidadeItem { get { return Referencia<Unidade>(); } set { Atribuir(value); } }
		public ItemServicoOrdemCompra ItemOrdemCompraNota { get { return Referencia<ItemServicoOrdemCompra>(); } set { Atribuir(value); } }
		public string DescricaoServico { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal Quantidade { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// This quantity is stored on the invoice line and is kept apart from the purchase order
		/// item's own quantities.
		/// </summary>
		public decimal QtdPendenteItemOrdemCompra { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorUnitario { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorTotal { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal CustoTotal { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorISS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// Equals the name of the ValorTotal property, for callers that refer to that property by
		/// string.
		/// </summary>
		public const string ValorTotal_Name = "ValorTotal";
	}

	public class ItensNFEServico : TelosPersistentCollection<ItemNFEServico>
	{
		public ItensNFEServico(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByNFSItem(params object[] argumentos) { Filtrar(argumentos); }
	}
}
