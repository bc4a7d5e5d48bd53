using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// A type of environmental permit.
	/// </summary>
	public class TipoGuiaAmbiental : TelosPersistentObject
	{
		public TipoGuiaAmbiental(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
