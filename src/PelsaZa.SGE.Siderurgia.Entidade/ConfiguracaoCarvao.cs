using PelsaZa.SGE.Entidade;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// A company's charcoal settings: the withheld social-security tax (ContribuicaoSocial).
	/// </summary>
	public class ConfiguracaoCarvao : TelosPersistentObject
	{
		public ConfiguracaoCarvao(TelosPersistenceBroker tpb) : base(tpb) { }

		public Empresa EmpresaConfigurada { get { return Referencia<Empresa>(); } set { Atribuir(value); } }
		public ImpostoNaFonte ContribuicaoSocial { get { return Referencia<ImpostoNaFonte>(); } set { Atribuir(value); } }
	}
}
