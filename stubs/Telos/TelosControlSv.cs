// Stands in for the Telos framework: the base of the server-side controls.
using Telos.Server.Persistence;

namespace Telos.Server.Control
{
	public class TelosControlSv
	{
		protected TelosPersistenceBroker telosPb;

		public TelosControlSv(TelosPersistenceBroker tpb)
		{
			this.telosPb = tpb;
		}

		public TelosThread Thread
		{
			get { return this.telosPb.Thread; }
		}
	}
}
