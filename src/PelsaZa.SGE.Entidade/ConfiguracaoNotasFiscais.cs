/*
 * Declares one company's invoice settings and a collection that filters them by company. The
 * record points at an Empresa and holds a rounding ceiling, the invoice numbering, the IPI and
 * note-copy choices, the DANFE print format as an int, and the default type and history text for
 * agent current-account movements.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A company's invoice settings: numbering, rounding, IPI, DANFE format and the defaults of
	/// the agents' current-account movements.
	/// </summary>
	public class ConfiguracaoNotasFiscais : TelosPersistentObject
	{
		public ConfiguracaoNotasFiscais(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Filtering the collection by this field finds a company's settings; nothing here keeps a
		/// company to a single record.
		/// </summary>
		public Empresa EmpresaConfiguracao { get { return Referencia<Empresa>(); } set { Atribuir(value); } }
		public decimal ValorMaximoArredondamento { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public string NumeradorNFE { get { return Obter<string>(); } set { Atribuir(value); } }
		public string EmpresaContribuinteIPI { get { return Obter<string>(); } set { Atribuir(value); } }
		public string CopiarObsCP { get { return Obter<string>(); } set { Atribuir(value); } }
		public string CampoExtraNotasFiscais { get { return Obter<string>(); } set { Atribuir(value); } }
		public int FormatoImpressaoDANFE { get { return Obter<int>(); } set { Atribuir(value); } }
		public string TipoMovtoCCAgComDefault { get { return Obter<string>(); } set { Atribuir(value); } }
		public string HistoricoMovtoCCAgComDefault { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class ConfiguracoesNotasFiscais : TelosPersistentCollection<ConfiguracaoNotasFiscais>
	{
		public ConfiguracoesNotasFiscais(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByEmpresaConfiguracao(params object[] argumentos) { Filtrar(argumentos); }
	}
}
