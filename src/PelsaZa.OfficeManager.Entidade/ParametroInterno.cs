/*
 * A ParametroInterno entity holding a parameter name, its text value and a company filter, all
 * read and written through Obter and Atribuir. Its collection ParametrosInternos narrows by name
 * or by FiltroEmpresa, each method passing its arguments unchanged to Filtrar.
 */
using Telos.Server.Persistence;

namespace PelsaZa.OfficeManager.Entidade
{
	/// <summary>
	/// A named system parameter, per company (FiltroEmpresa holds the company's Codigo).
	/// </summary>
	public class ParametroInterno : TelosPersistentObject
	{
		public ParametroInterno(TelosPersistenceBroker tpb) : base(tpb) { }

		public string NomeParametro { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Valor { get { return Obter<string>(); } set { Atribuir(value); } }
		public string FiltroEmpresa { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class ParametrosInternos : TelosPersistentCollection<ParametroInterno>
	{
		public ParametrosInternos(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByNomeParametro(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByFiltroEmpresa(params object[] argumentos) { Filtrar(argumentos); }
	}
}
