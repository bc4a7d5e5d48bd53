/*
 * Persists one product line of an incoming invoice. The line holds the invoice, storeroom,
 * material, fiscal codes and unit, the purchase order item it settles, and the quantities, prices
 * and per-tax rates and values. Every value is stored as assigned; nothing here computes totals or
 * taxes. The collection narrows lines by storeroom, material or invoice, selects the ICMS rate or
 * the unit price, and sorts by the row id.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A product item of an incoming invoice: material, quantity, values and taxes, and the purchase
	/// order item it settles.
	/// </summary>
	public class ItemNFEProduto : TelosPersistentObject
	{
		public ItemNFEProduto(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Exposes the base AutoId under its own name, which is the same name the collection's
		/// SortByAutoID helper carries.
		/// </summary>
		public int AutoID { get { return AutoId; } set { AutoId = value; } }
		public NotaFiscalEntrada NFEItem { get { return Referencia<NotaFiscalEntrada>(); } set { Atribuir(value); } }
		public Almoxarifado AlmoxarifadoItem { get { return Referencia<Almoxarifado>(); } set { Atribuir(value); } }
		public Material MaterialItem { get { return Referencia<Material>(); } set { Atribuir(value); } }
		public CFOp CFOPItem { get { return Referencia<CFOp>(); } set { Atribuir(value); } }
		public ItemOrdemCompra ItemOrdemCompraNota { get { return Referencia<ItemOrdemCompra>(); } set { Atribuir(value); } }
		/// <summary>
		/// These are three references of the same SituacaoTributaria type, kept apart only by their
		/// property names.
		/// </summary>
		public SituacaoTributaria SituacaoTributariaItemA { get { return Referencia<SituacaoTributaria>(); } set { Atribuir(value); } }
		public SituacaoTributaria SituacaoTributariaItemB { get { return Referencia<SituacaoTributaria>(); } set { Atribuir(value); } }
		public SituacaoTributaria SituacaoTributariaIPI { get { return Referencia<SituacaoTributaria>(); } set { Atribuir(value); } }
		public Unidade UnidadeCompra { get { return Referencia<Unidade>(); } set { Atribuir(value); } }
		public string DescricaoMaterial { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Observacao { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal Quantidade { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// Holds, on this invoice line, the pending quantity of the linked purchase order item. It
		/// is a separate value from ItemOrdemCompra.QuantidadePendente, and nothing here keeps the
		/// two in step.
		/// </summary>
		public decimal QtdPendenteItemOrdemCompra { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorUnitario { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// ValorTotal and CustoTotal are separate stored decimals, and neither is computed here
		/// from Quantidade times ValorUnitario.
		/// </summary>
		public decimal ValorTotal { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal CustoTotal { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal BaseCalculoICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal AliquotaICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal AliquotaIPI { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorIPI { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal AliquotaPIS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal AliquotaCOFINS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// The Rateado values are stored per line as given; this class does not split any invoice
		/// total across its lines.
		/// </summary>
		public decimal ValorRateadoPIS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorRateadoCofins { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorRateadoDesconto { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorRateadoFrete { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// Each constant equals the name of a property on this class, which gives callers a string
		/// for that property. If the property is renamed, its constant has to change as well to
		/// keep matching.
		/// </summary>
		public const string AlmoxarifadoItem_Name = "AlmoxarifadoItem";
		public const string BaseCalculoICMS_Name = "BaseCalculoICMS";
		public const string NFEItem_Name = "NFEItem";
		public const string ValorTotal_Name = "ValorTotal";
		public ClassificacaoFiscal ClassificacaoFiscalItem { get { return Referencia<ClassificacaoFiscal>(); } set { Atribuir(value); } }
	}

	public class ItensNFEProduto : TelosPersistentCollection<ItemNFEProduto>
	{
		public ItensNFEProduto(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByAlmoxarifadoItem(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByMaterialItem(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByNFEItem(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectAliquotaICMS(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectValorUnitario(params object[] argumentos) { Selecionar(argumentos); }
		public void SortByAutoID(params object[] argumentos) { Ordenar(argumentos); }
	}
}
