using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A company's invoice settings.
	/// </summary>
	public class ConfiguracaoNotasFiscais : TelosPersistentObject
	{
		public ConfiguracaoNotasFiscais(TelosPersistenceBroker tpb) : base(tpb) { }

		public Empresa EmpresaConfiguracao { get { return Referencia<Empresa>(); } set { Atribuir(value); } }
		public decimal ValorMaximoArredondamento { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public string NumeradorNFE { get { return Obter<string>(); } set { Atribuir(value); } }
		public string EmpresaContribuinteIPI { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class ConfiguracoesNotasFiscais : TelosPersistentCollection<ConfiguracaoNotasFiscais>
	{
		public ConfiguracoesNotasFiscais(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByEmpresaConfiguracao(params object[] argumentos) { Filtrar(argumentos); }
	}
}
