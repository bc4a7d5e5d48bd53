using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A quantity range of the agents' commission table, with its rate.
	/// </summary>
	public class Limite : TelosPersistentObject
	{
		public Limite(TelosPersistenceBroker tpb) : base(tpb) { }

		public decimal LimiteInferior { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal LimiteSuperior { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal PercComissao { get { return Obter<decimal>(); } set { Atribuir(value); } }
	}

	public class Limites : TelosPersistentCollection<Limite>
	{
		public Limites(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
