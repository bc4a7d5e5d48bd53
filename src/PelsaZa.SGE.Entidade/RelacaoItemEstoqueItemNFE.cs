using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// The link between a stock item and the incoming invoice item it came from.
	/// </summary>
	public class RelacaoItemEstoqueItemNFE : TelosPersistentObject
	{
		public RelacaoItemEstoqueItemNFE(TelosPersistenceBroker tpb) : base(tpb) { }

		public ItemNFEProduto ItemNFEOrigem { get { return Referencia<ItemNFEProduto>(); } set { Atribuir(value); } }
		public ItemDocumentoEstoque ItemEstoqueDestino { get { return Referencia<ItemDocumentoEstoque>(); } set { Atribuir(value); } }
	}

	public class RelacoesItensEstoquesItensNFE : TelosPersistentCollection<RelacaoItemEstoqueItemNFE>
	{
		public RelacoesItensEstoquesItensNFE(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByItemNFEOrigem(params object[] argumentos) { Filtrar(argumentos); }
	}
}
