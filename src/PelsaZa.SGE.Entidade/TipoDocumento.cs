using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// Type of a financial document (payable or receivable).
	/// </summary>
	public class TipoDocumento : TelosPersistentObject
	{
		public TipoDocumento(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
