/*
 * An Estado entity whose properties go through the base class's Obter, Referencia and Atribuir,
 * with its country held as a reference to a Pais. Estados, its collection, passes each filter and
 * select method's arguments unchanged to Filtrar or Selecionar.
 */
using Telos.Server.Persistence;

namespace PelsaZa.OfficeManager.Entidade
{
	/// <summary>
	/// A state (UF): name, abbreviation, IBGE code and country.
	/// </summary>
	public class Estado : TelosPersistentObject
	{
		public Estado(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Nome { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Sigla { get { return Obter<string>(); } set { Atribuir(value); } }
		public string CodigoIBGE { get { return Obter<string>(); } set { Atribuir(value); } }
		public Pais PaisEstado { get { return Referencia<Pais>(); } set { Atribuir(value); } }
	}

	public class Estados : TelosPersistentCollection<Estado>
	{
		public Estados(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByAutoId(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByPaisEstado(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectNome(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectSigla(params object[] argumentos) { Selecionar(argumentos); }
	}
}
