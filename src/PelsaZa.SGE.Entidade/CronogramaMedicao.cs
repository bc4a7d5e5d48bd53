using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A measurement date of a schedule.
	/// </summary>
	public class CronogramaMedicao : TelosPersistentObject
	{
		public CronogramaMedicao(TelosPersistenceBroker tpb) : base(tpb) { }

		public int AutoID { get { return AutoId; } set { AutoId = value; } }
	}
}
