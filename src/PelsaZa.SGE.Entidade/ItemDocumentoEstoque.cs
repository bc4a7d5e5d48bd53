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
	}

	public class ItensDocumentoEstoque : TelosPersistentCollection<ItemDocumentoEstoque>
	{
		public ItensDocumentoEstoque(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
