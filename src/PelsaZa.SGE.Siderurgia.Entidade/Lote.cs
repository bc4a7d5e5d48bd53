using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// A production lot, with its balance, whose production attends sales orders.
	/// </summary>
	public class Lote : TelosPersistentObject
	{
		public Lote(TelosPersistenceBroker tpb) : base(tpb) { }
	}

	public class Lotes : TelosPersistentCollection<Lote>
	{
		public Lotes(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
