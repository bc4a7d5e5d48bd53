/*
 * Holds an environmental transport permit of charcoal: its number, kept as text, and a reference
 * to its TipoGuiaAmbiental.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// An environmental transport permit of charcoal.
	/// </summary>
	public class GuiaAmbiental : TelosPersistentObject
	{
		public GuiaAmbiental(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Numero { get { return Obter<string>(); } set { Atribuir(value); } }
		public TipoGuiaAmbiental TipoGuia { get { return Referencia<TipoGuiaAmbiental>(); } set { Atribuir(value); } }
	}
}
