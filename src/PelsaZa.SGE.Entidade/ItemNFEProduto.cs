using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A product item of an incoming invoice.
	/// </summary>
	public class ItemNFEProduto : TelosPersistentObject
	{
		public ItemNFEProduto(TelosPersistenceBroker tpb) : base(tpb) { }

		public int AutoID { get { return AutoId; } set { AutoId = value; } }
		public NotaFiscalEntrada NFEItem { get { return Referencia<NotaFiscalEntrada>(); } set { Atribuir(value); } }
	}
}
