/*
 * Persists one product line of an outgoing invoice. The line holds the invoice, material, variant,
 * storeroom, fiscal codes and unit, and keeps the order and order item it came from as plain
 * numbers. It also holds per-tax rates, bases and values, including tax substitution. All amounts
 * are stored as assigned, with no arithmetic here. Two child collections reach the rows recorded
 * against the line, and the collection type filters, selects and sorts lines by invoice, material,
 * unit, order and price fields.
 */
using PelsaZa.SGE.Siderurgia.Entidade;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A product item of an outgoing invoice.
	/// </summary>
	public class ItemNFSProduto : TelosPersistentObject
	{
		public ItemNFSProduto(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Exposes the base AutoId as a readable and writable property under this name.
		/// </summary>
		public int AutoID { get { return AutoId; } set { AutoId = value; } }
		public decimal AliquotaCOFINS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal AliquotaICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal AliquotaIPI { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal AliquotaPIS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal AliquotaSubstituicaoTributaria { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal BaseCalculoICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal BaseCalculoSubstituicao { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public string DescricaoMaterial { get { return Obter<string>(); } set { Atribuir(value); } }
		/// <summary>
		/// ItemPedidoOrigem and PedidoOrigem are bare ints, not references. No sales order row is
		/// loaded through them, and nothing checks that the numbers exist.
		/// </summary>
		public int ItemPedidoOrigem { get { return Obter<int>(); } set { Atribuir(value); } }
		public int PedidoOrigem { get { return Obter<int>(); } set { Atribuir(value); } }
		/// <summary>
		/// Stored as a decimal that has no effect on BaseCalculoICMS here, so applying the
		/// reduction to the base is left to whoever sets both values.
		/// </summary>
		public decimal PercentualReducaoBCICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Quantidade { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorCOFINS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorIPI { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorPIS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorRateadoDesconto { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorRateadoFrete { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorSubstituicaoTributaria { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// ValorTotal is stored as given, not derived from Quantidade and ValorUnitario.
		/// </summary>
		public decimal ValorTotal { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorUnitario { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public Almoxarifado AlmoxarifadoItem { get { return Referencia<Almoxarifado>(); } set { Atribuir(value); } }
		public CFOp CFOPItem { get { return Referencia<CFOp>(); } set { Atribuir(value); } }
		public ClassificacaoFiscal ClassificacaoFiscalItem { get { return Referencia<ClassificacaoFiscal>(); } set { Atribuir(value); } }
		public Material MaterialItem { get { return Referencia<Material>(); } set { Atribuir(value); } }
		public NotaFiscalSaida NFSItem { get { return Referencia<NotaFiscalSaida>(); } set { Atribuir(value); } }
		public SituacaoTributaria SituacaoTributariaIPI { get { return Referencia<SituacaoTributaria>(); } set { Atribuir(value); } }
		public SituacaoTributaria SituacaoTributariaItemA { get { return Referencia<SituacaoTributaria>(); } set { Atribuir(value); } }
		public SituacaoTributaria SituacaoTributariaItemB { get { return Referencia<SituacaoTributaria>(); } set { Atribuir(value); } }
		public Unidade UnidadeItem { get { return Referencia<Unidade>(); } set { Atribuir(value); } }
		public Variante VarianteItem { get { return Referencia<Variante>(); } set { Atribuir(value); } }
		/// <summary>
		/// Both child collections are read with the same string, ItemNFSAtendimento: one through
		/// the AtendimentosCorrida type and the other through AtendimentosLote.
		/// </summary>
		public AtendimentosCorrida AtendimentoDoItemCorrida { get { return Colecao<AtendimentosCorrida>("ItemNFSAtendimento"); } }
		public AtendimentosLote AtendimentosDoItemLote { get { return Colecao<AtendimentosLote>("ItemNFSAtendimento"); } }
		/// <summary>
		/// Equals the NFSItem property name, so callers can refer to the invoice reference by
		/// string.
		/// </summary>
		public const string NFSItem_Name = "NFSItem";
	}

	public class ItensNFSProduto : TelosPersistentCollection<ItemNFSProduto>
	{
		public ItensNFSProduto(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByMaterialItem(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByNFSItem(params object[] argumentos) { Filtrar(argumentos); }
		/// <summary>
		/// Filters on the stored order number, which is a plain int rather than a reference.
		/// </summary>
		public void FilterByPedidoOrigem(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByUnidadeItem(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectDescricaoMaterial(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectNFSItem(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectQuantidade(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectValorIPI(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectValorTotal(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectValorUnitario(params object[] argumentos) { Selecionar(argumentos); }
		/// <summary>
		/// The sort helpers forward their arguments unchanged, so any direction or tie order comes
		/// from the arguments and the base, not from this class.
		/// </summary>
		public void SortByDescricaoMaterial(params object[] argumentos) { Ordenar(argumentos); }
		public void SortByPedidoOrigem(params object[] argumentos) { Ordenar(argumentos); }
	}
}
