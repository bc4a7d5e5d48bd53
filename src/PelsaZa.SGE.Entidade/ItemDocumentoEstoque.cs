/*
 * Persists one line of a stock document, tying a material and a storeroom to a quantity and a
 * value. A collection comes with it that lists the lines of a given document.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An item of a stock document: the quantity and value of a material in a storeroom.
	/// </summary>
	public class ItemDocumentoEstoque : TelosPersistentObject
	{
		public ItemDocumentoEstoque(TelosPersistenceBroker tpb) : base(tpb) { }

		public DocumentoEstoque Documento { get { return Referencia<DocumentoEstoque>(); } set { Atribuir(value); } }
		public Material MaterialItem { get { return Referencia<Material>(); } set { Atribuir(value); } }
		public Almoxarifado AlmoxarifadoItem { get { return Referencia<Almoxarifado>(); } set { Atribuir(value); } }
		/// <summary>
		/// Quantidade and Valor are independent decimals: Valor is not derived from the quantity
		/// here, and nothing rejects zero or negative amounts.
		/// </summary>
		public decimal Quantidade { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Valor { get { return Obter<decimal>(); } set { Atribuir(value); } }
	}

	public class ItensDocumentoEstoque : TelosPersistentCollection<ItemDocumentoEstoque>
	{
		public ItensDocumentoEstoque(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByDocumento(params object[] argumentos) { Filtrar(argumentos); }
	}
}
