using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A creditor: supplier, carrier or agent that the company pays.
	/// </summary>
	public class Credor : TelosPersistentObject
	{
		public Credor(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
