using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A type of incoming invoice.
	/// </summary>
	public class TipoNotaFiscal : TelosPersistentObject
	{
		public TipoNotaFiscal(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
