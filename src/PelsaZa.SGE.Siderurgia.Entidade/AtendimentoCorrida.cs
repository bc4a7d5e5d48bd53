/*
 * Records how much of an outgoing invoice item a furnace heat supplied: the quantity, the
 * ItemNFSProduto and the Corrida. AtendimentosCorrida declares no filter of its own, so loading
 * the attendances of one item or heat relies on its base collection.
 */
using PelsaZa.SGE.Entidade;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// The attendance of an outgoing invoice item by a heat.
	/// </summary>
	public class AtendimentoCorrida : TelosPersistentObject
	{
		public AtendimentoCorrida(TelosPersistenceBroker tpb) : base(tpb) { }

		public decimal QuantidadeAtendida { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public ItemNFSProduto ItemNFSAtendimento { get { return Referencia<ItemNFSProduto>(); } set { Atribuir(value); } }
		public Corrida CorridaAtendimento { get { return Referencia<Corrida>(); } set { Atribuir(value); } }
	}

	public class AtendimentosCorrida : TelosPersistentCollection<AtendimentoCorrida>
	{
		public AtendimentosCorrida(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
