using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A type of receipt.
	/// </summary>
	public class TipoRecebimento : TelosPersistentObject
	{
		public TipoRecebimento(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
