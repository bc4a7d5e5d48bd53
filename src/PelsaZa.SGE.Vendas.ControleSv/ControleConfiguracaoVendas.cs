using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Vendas.ControleSv
{
	/// <summary>
	/// Sales settings.
	/// </summary>
	public class ControleConfiguracaoVendas : TelosControlSv
	{
		public ControleConfiguracaoVendas(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// The sales settings of the company with this Codigo, or null when it has none.
		/// </summary>
		public ConfiguracaoVendas ObterConfiguracaoVendas(string codigoEmpresa)
		{
			Empresa empresa = new Empresa(this.telosPb);
			empresa.Codigo = codigoEmpresa;
			if (!empresa.Exists())
			{
				return null;
			}
			ConfiguracaoVendas configuracao = new ConfiguracaoVendas(this.telosPb);
			configuracao.EmpresaConfiguracao = empresa;
			if (configuracao.Exists())
			{
				return configuracao;
			}
			return null;
		}
	}
}
