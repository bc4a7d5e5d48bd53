/*
 * A Pais entity whose name and code are read and written through Obter and Atribuir. Paises, its
 * collection, filters by name by passing its arguments unchanged to Filtrar.
 */
using Telos.Server.Persistence;

namespace PelsaZa.OfficeManager.Entidade
{
	/// <summary>
	/// A country, with its BACEN code.
	/// </summary>
	public class Pais : TelosPersistentObject
	{
		public Pais(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Nome { get { return Obter<string>(); } set { Atribuir(value); } }
		public string CodigoBACEN { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class Paises : TelosPersistentCollection<Pais>
	{
		public Paises(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByNome(params object[] argumentos) { Filtrar(argumentos); }
	}
}
