using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A receiving agent (bank or cashier).
	/// </summary>
	public class AgenteRecebedor : TelosPersistentObject
	{
		public AgenteRecebedor(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
