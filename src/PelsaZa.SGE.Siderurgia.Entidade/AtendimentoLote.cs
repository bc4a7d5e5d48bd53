/*
 * Records how much of an outgoing invoice item a production lot supplied. It mirrors the heat
 * attendance but refers to a Lote instead. AtendimentosLote declares no filter methods, leaving
 * selection to its base collection.
 */
using PelsaZa.SGE.Entidade;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// The attendance of an outgoing invoice item by a production lot.
	/// </summary>
	public class AtendimentoLote : TelosPersistentObject
	{
		public AtendimentoLote(TelosPersistenceBroker tpb) : base(tpb) { }

		public decimal QuantidadeAtendida { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public ItemNFSProduto ItemNFSAtendimento { get { return Referencia<ItemNFSProduto>(); } set { Atribuir(value); } }
		public Lote LoteAtendimento { get { return Referencia<Lote>(); } set { Atribuir(value); } }
	}

	public class AtendimentosLote : TelosPersistentCollection<AtendimentoLote>
	{
		public AtendimentosLote(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
