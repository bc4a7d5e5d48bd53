using Telos.Server.Persistence;

namespace PelsaZa.OfficeManager.Entidade
{
	/// <summary>
	/// A state (UF).
	/// </summary>
	public class Estado : TelosPersistentObject
	{
		public Estado(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
