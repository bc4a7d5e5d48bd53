using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A user of the system; Codigo is the session's UserId (and what TelosRgUs records).
	/// </summary>
	public class Responsavel : TelosPersistentObject
	{
		public Responsavel(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Nome { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
