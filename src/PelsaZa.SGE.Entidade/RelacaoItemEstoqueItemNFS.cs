using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// The link between a stock item and the outgoing invoice item it came from.
	/// </summary>
	public class RelacaoItemEstoqueItemNFS : TelosPersistentObject
	{
		public RelacaoItemEstoqueItemNFS(TelosPersistenceBroker tpb) : base(tpb) { }

		public ItemDocumentoEstoque ItemEstoqueDestino { get { return Referencia<ItemDocumentoEstoque>(); } set { Atribuir(value); } }
		public ItemNFSProduto ItemNFSOrigem { get { return Referencia<ItemNFSProduto>(); } set { Atribuir(value); } }
	}

	public class RelacoesItensEstoquesItensNFS : TelosPersistentCollection<RelacaoItemEstoqueItemNFS>
	{
		public RelacoesItensEstoquesItensNFS(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByItemNFSOrigem(params object[] argumentos) { Filtrar(argumentos); }
	}
}
