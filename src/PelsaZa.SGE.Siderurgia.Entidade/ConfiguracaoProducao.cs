/*
 * Holds a company's production settings: a lot-balance control setting and the company, given as a
 * string. ConfiguracoesProducao narrows the set by that company string through
 * FilterByEmpresaConfiguracao, so a caller can load the settings of one company.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// A company's production settings.
	/// </summary>
	public class ConfiguracaoProducao : TelosPersistentObject
	{
		public ConfiguracaoProducao(TelosPersistenceBroker tpb) : base(tpb) { }

		public string ControleSaldoLote { get { return Obter<string>(); } set { Atribuir(value); } }
		public string EmpresaConfiguracao { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class ConfiguracoesProducao : TelosPersistentCollection<ConfiguracaoProducao>
	{
		public ConfiguracoesProducao(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByEmpresaConfiguracao(params object[] argumentos) { Filtrar(argumentos); }
	}
}
