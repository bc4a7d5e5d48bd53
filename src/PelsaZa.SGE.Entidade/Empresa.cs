using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A company of the group, known to the session by its Codigo.
	/// </summary>
	public class Empresa : TelosPersistentObject
	{
		public Empresa(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
