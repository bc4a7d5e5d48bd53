/*
 * Loads the invoice configuration of the current company once, in the constructor, and keeps it in
 * a field that the methods read. The methods use it to report the rounding limit, read or advance
 * the next number of an invoice series, list series and check for a "F" series. ObterParametros
 * queries the configurations itself and copies them, with three named internal parameters, into a
 * typed DataSet. When no configuration is stored, the field holds null and the methods return 0,
 * -1 or null, or throw.
 */
using System;
using System.Data;

using Telos.Server.Control;
using Telos.Server.Persistence;


namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
	public class ControleConfiguracaoNotasFiscais: TelosControlSv
	{
		#region atributos
		/// <summary>
		/// Null when no stored configuration exists for the current company. Most methods test for
		/// null before using it.
		/// </summary>
		private PelsaZa.SGE.Entidade.ConfiguracaoNotasFiscais configNotasFiscaisEmpresaCorrente;
		#endregion atributos
		#region construtor
		public ControleConfiguracaoNotasFiscais(TelosPersistenceBroker tpb): base(tpb)
		{
			this.configNotasFiscaisEmpresaCorrente = new PelsaZa.SGE.Entidade.ConfiguracaoNotasFiscais(tpb);

			PelsaZa.SGE.ControleSv.ControleEmpresa controleEmpresa = new PelsaZa.SGE.ControleSv.ControleEmpresa(tpb);

			this.configNotasFiscaisEmpresaCorrente.EmpresaConfiguracao = controleEmpresa.EmpresaCorrente;

			// Exists() checks storage for a configuration of the company set above. Without one
			// the field becomes null, which the methods below take as "not configured".
			if (!this.configNotasFiscaisEmpresaCorrente.Exists())
			{
				this.configNotasFiscaisEmpresaCorrente = null;
			}
		}
		#endregion construtor

		#region propriedades
		public PelsaZa.SGE.Entidade.ConfiguracaoNotasFiscais ConfiguracaoNotasFiscaisEmpresaCorrente
		{
			get
			{
				return this.configNotasFiscaisEmpresaCorrente;
			}
		}
		#endregion propriedades


		#region métodos
		/// <summary>
		/// Returns 0 when the company has no configuration, so callers get a zero limit instead of
		/// an error.
		/// </summary>
		public decimal ObterValorMaximoArredondamento()
		{
			if (this.configNotasFiscaisEmpresaCorrente == null)
			{
				return 0;
			}

			return this.configNotasFiscaisEmpresaCorrente.ValorMaximoArredondamento;
		}

		/// <summary>
		/// Returns -1 when unconfigured. Otherwise it loads the series keyed by configuration,
		/// series text and entry/exit code, and converts its ProximoNumero to int. For example,
		/// type "E" with NumeradorNFE "N" reads the "S" series.
		/// </summary>
		public int ObterProximoNumeroNFE(string serieNotaFiscal, string tipoNotaFiscal)
		{
			if (this.configNotasFiscaisEmpresaCorrente == null)
			{
				return -1;
			}

			PelsaZa.SGE.Entidade.SerieNotaFiscal serieNotaFiscalTemp = 
					new PelsaZa.SGE.Entidade.SerieNotaFiscal(this.telosPb);

			serieNotaFiscalTemp.ConfiguracaoNotaFiscal = this.configNotasFiscaisEmpresaCorrente;
			serieNotaFiscalTemp.Serie = serieNotaFiscal;

			// Entry notes take the "E" series only when NumeradorNFE is "S", as in the update and
			// listing methods; other types use the "S" series.
			if (tipoNotaFiscal == "F")
			{
				serieNotaFiscalTemp.EntradaSaida = "F";
			}
			else
			{
				if (tipoNotaFiscal == "E" && this.configNotasFiscaisEmpresaCorrente.NumeradorNFE == "S")
				{
					serieNotaFiscalTemp.EntradaSaida = "E";
				}
				else
				{
					serieNotaFiscalTemp.EntradaSaida = "S";
				}
			}

			serieNotaFiscalTemp.Load();

			return Convert.ToInt32(serieNotaFiscalTemp.ProximoNumero);
		}

		/// <summary>
		/// The series must already be loaded. Edit, increment and Update run in that order, so a
		/// stored 41 becomes 42.
		/// </summary>
		public void AtualizarProximoNumeroNotaFiscal(PelsaZa.SGE.Entidade.SerieNotaFiscal serie)
		{
			serie.Edit();
			serie.ProximoNumero = serie.ProximoNumero + 1;
			serie.Update();
		}

		/// <summary>
		/// Picks the series by the same rule as ObterProximoNumeroNFE, so the number read there is
		/// the one advanced here. Unlike the reader, it throws when unconfigured instead of
		/// returning a sentinel.
		/// </summary>
		public void AtualizarProximoNumeroNotaFiscal(string serieNotaFiscal, string tipoNotaFiscal)
		{
			if (this.configNotasFiscaisEmpresaCorrente == null)
			{
				throw new Exception();
			}

			PelsaZa.SGE.Entidade.SerieNotaFiscal serieNotaFiscalTemp = 
					new PelsaZa.SGE.Entidade.SerieNotaFiscal(this.telosPb);

			serieNotaFiscalTemp.ConfiguracaoNotaFiscal = this.configNotasFiscaisEmpresaCorrente;
			serieNotaFiscalTemp.Serie = serieNotaFiscal;

			if (tipoNotaFiscal == "F")
			{
				serieNotaFiscalTemp.EntradaSaida = "F";
			}
			else
			{
				if (tipoNotaFiscal == "E" && this.configNotasFiscaisEmpresaCorrente.NumeradorNFE == "S")
				{
					serieNotaFiscalTemp.EntradaSaida = "E";
				}
				else
				{
					serieNotaFiscalTemp.EntradaSaida = "S";
				}
			}

			// Load fills ProximoNumero from storage before the overload above adds one to it.
			serieNotaFiscalTemp.Load();

			this.AtualizarProximoNumeroNotaFiscal(serieNotaFiscalTemp);

		}


		/// <summary>
		/// Returns null when unconfigured. Otherwise it returns every series of the configuration
		/// whose entry/exit code follows the same "F"/"E"/"S" rule.
		/// </summary>
		public PelsaZa.SGE.Entidade.SeriesNotasFiscais ObterSeriesNotaFiscalEmpresaCorrente(string tipoNotaFiscal)
		{
			if (this.configNotasFiscaisEmpresaCorrente == null)
			{
				return null;
			}

			PelsaZa.SGE.Entidade.SeriesNotasFiscais series = 
				new PelsaZa.SGE.Entidade.SeriesNotasFiscais(this.telosPb);

			series.FilterByConfiguracaoNotaFiscal(this.configNotasFiscaisEmpresaCorrente);
			
			if (tipoNotaFiscal == "F")
			{
				series.FilterByEntradaSaida("F");
			}
			else
			{
				if (tipoNotaFiscal == "E" && this.configNotasFiscaisEmpresaCorrente.NumeradorNFE == "S")
				{
					series.FilterByEntradaSaida("E");
				}
				else
				{
					series.FilterByEntradaSaida("S");
				}
			}

			series.LoadSet();

			return series;
		}

		/// <summary>
		/// True when at least one "F" series is stored for the current configuration.
		/// </summary>
		public bool SerieProdutoFlorestalCadastrado()
		{
			PelsaZa.SGE.Entidade.SeriesNotasFiscais series = 
				new PelsaZa.SGE.Entidade.SeriesNotasFiscais(this.telosPb);

			series.FilterByConfiguracaoNotaFiscal(this.configNotasFiscaisEmpresaCorrente);
			series.FilterByEntradaSaida("F");

			series.LoadSet();
			return series.HasObjects;
		}

		/// <summary>
		/// The configurations are queried here by the current company, not taken from the cached
		/// field. Only EmpresaContribuinteIPI is copied into each ParametroNotasFiscais row.
		/// </summary>
		public DataSet ObterParametros()
		{

			PelsaZa.SGE.ControleSv.ControleEmpresa controleEmpresa = new PelsaZa.SGE.ControleSv.ControleEmpresa(telosPb);

			PelsaZa.SGE.Entidade.ConfiguracoesNotasFiscais configs = new PelsaZa.SGE.Entidade.ConfiguracoesNotasFiscais(telosPb);
			configs.FilterByEmpresaConfiguracao(controleEmpresa.EmpresaCorrente);
			configs.LoadSet();

			PelsaZa.SGE.NotasFiscais.DefinicoesGn.ParametroNotasFiscaisDataset paramsDataset = new PelsaZa.SGE.NotasFiscais.DefinicoesGn.ParametroNotasFiscaisDataset();

			foreach (PelsaZa.SGE.Entidade.ConfiguracaoNotasFiscais cnf in configs)
			{
				PelsaZa.SGE.NotasFiscais.DefinicoesGn.ParametroNotasFiscaisDataset.ParametroNotasFiscaisRow newConfig = 
					paramsDataset.ParametroNotasFiscais.NewParametroNotasFiscaisRow();

				newConfig.EmpresaContribuinteIPI = cnf.EmpresaContribuinteIPI;
				paramsDataset.ParametroNotasFiscais.AddParametroNotasFiscaisRow(newConfig);

			}

			
			//Seleciona apenas as linhas da configuracao de notas fiscais
			Telos.Collections.TelosArrayList nomesParametros = new Telos.Collections.TelosArrayList();
			nomesParametros.Add("ConfiguracaoAbasNotaFiscalEntrada");
			nomesParametros.Add("ConfiguracaoAbasNotaFiscalSaida");
			nomesParametros.Add("NumeradorAutomatico");
			
			// Adds one ParametroInterno row for each internal parameter that matches the three
			// names and the company code, with its name and value copied as stored.
			PelsaZa.OfficeManager.Entidade.ParametrosInternos parametros = new PelsaZa.OfficeManager.Entidade.ParametrosInternos(telosPb);
			parametros.FilterByNomeParametro(true, nomesParametros);
			parametros.FilterByFiltroEmpresa(controleEmpresa.EmpresaCorrente.Codigo);
			parametros.LoadSet();

			foreach (PelsaZa.OfficeManager.Entidade.ParametroInterno pi in parametros)
			{
				PelsaZa.SGE.NotasFiscais.DefinicoesGn.ParametroNotasFiscaisDataset.ParametroInternoRow param = 
					paramsDataset.ParametroInterno.NewParametroInternoRow();
				
				param.Nome = pi.NomeParametro;
				param.Valor = pi.Valor;

				paramsDataset.ParametroInterno.AddParametroInternoRow(param);
			}

			return paramsDataset;
		}
		#endregion métodos
	}
}
