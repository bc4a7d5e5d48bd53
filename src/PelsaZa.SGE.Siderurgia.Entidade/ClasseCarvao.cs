/*
 * Holds a class of charcoal as a code and a description, read and written through the persistence
 * base class.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// A class of charcoal.
	/// </summary>
	public class ClasseCarvao : TelosPersistentObject
	{
		public ClasseCarvao(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
