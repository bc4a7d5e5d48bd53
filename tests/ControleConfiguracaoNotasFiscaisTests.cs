/*
 * Tests the note-numbering configuration controller against an in-memory database seeded by Dados.
 * Company 01 owns configuration 1, which has series "1" in three kinds (S, E and F). Company 02
 * owns configuration 2, whose series row must never change. The NumeradorNFE flag of configuration
 * 1 decides whether entry notes number from their own "E" row or share the "S" row. Each test
 * builds its own Ambiente, so updates made in one test never reach another.
 */
using System.Data;
using PelsaZa.SGE.Entidade;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Xunit;

namespace NotasFiscais.Testes
{
	public class ControleConfiguracaoNotasFiscaisTests
	{
		/// <summary>
		/// The flag is spliced into the SQL literal for configuration 1 only. Company 02's 'N'
		/// parameter and the 'Outro' row exist so that the parameter test can show they are
		/// filtered out.
		/// </summary>
		private static string Dados(string numeradorNFE)
		{
			return @"
				INSERT INTO Empresa (AutoId, Codigo) VALUES (1, '01'), (2, '02');
				INSERT INTO ConfiguracaoNotasFiscais (AutoId, EmpresaConfiguracao, NumeradorNFE, ValorMaximoArredondamento, EmpresaContribuinteIPI)
					VALUES (1, 1, '" + numeradorNFE + @"', 0.05, 'S'), (2, 2, 'S', 9, 'N');
				INSERT INTO SerieNotaFiscal (ConfiguracaoNotaFiscal, Serie, EntradaSaida, ProximoNumero)
					VALUES (1, '1', 'S', 100), (1, '1', 'E', 500), (1, '1', 'F', 900), (2, '1', 'S', 7);
				INSERT INTO ParametroInterno (NomeParametro, Valor, FiltroEmpresa) VALUES
					('NumeradorAutomatico', 'S', '01'), ('ConfiguracaoAbasNotaFiscalSaida', '101', '01'),
					('ConfiguracaoAbasNotaFiscalEntrada', '011', '01'), ('NumeradorAutomatico', 'N', '02'), ('Outro', 'X', '01');";
		}

		[Fact]
		public void NumeracaoSegueOTipoEONumeradorNFE()
		{
			using (Ambiente ambiente = new Ambiente(Dados("S")))
			{
				ControleConfiguracaoNotasFiscais controle = new ControleConfiguracaoNotasFiscais(ambiente.Tpb);
				// Only an entry note takes the "E" series when NumeradorNFE is "S"; an output note reads
				// the "S" series that its update increments.
				Assert.Equal(100, controle.ObterProximoNumeroNFE("1", "S"));
				// With NumeradorNFE "S" the entry note reads its own row, 500, not the output
				// row's 100.
				Assert.Equal(500, controle.ObterProximoNumeroNFE("1", "E"));
				// The "F" row is read on its own in both flag settings, giving 900 here.
				Assert.Equal(900, controle.ObterProximoNumeroNFE("1", "F"));

				// Each update advances only the row of its own type by one, so E goes to 501, F to
				// 901 and S to 101.
				controle.AtualizarProximoNumeroNotaFiscal("1", "E");
				controle.AtualizarProximoNumeroNotaFiscal("1", "F");
				controle.AtualizarProximoNumeroNotaFiscal("1", "S");
				Assert.Equal(501, controle.ObterProximoNumeroNFE("1", "E"));
				Assert.Equal(901, controle.ObterProximoNumeroNFE("1", "F"));
				Assert.Equal(101, controle.ObterProximoNumeroNFE("1", "S"));
				// The session is company 01, so company 02's row keeps 7; SQLite returns integers
				// as Int64, hence 7L.
				Assert.Equal(7L, ambiente.Valor("SELECT ProximoNumero FROM SerieNotaFiscal WHERE ConfiguracaoNotaFiscal = 2"));

				// Asking for "E" series yields just the single "E" row of the current company's
				// configuration.
				SeriesNotasFiscais entrada = controle.ObterSeriesNotaFiscalEmpresaCorrente("E");
				Assert.Equal(1, entrada.ObjectsCount);
				Assert.Equal("E", entrada.CurrentObject.EntradaSaida);
				// This overload advances the row held by the series object, so E moves from 501 to
				// 502.
				controle.AtualizarProximoNumeroNotaFiscal(entrada.CurrentObject);
				Assert.Equal(502, controle.ObterProximoNumeroNFE("1", "E"));
				// Configuration 1 has an "F" row, so the check is true; with no configuration it
				// is false.
				Assert.True(controle.SerieProdutoFlorestalCadastrado());
				// The value comes from company 01's configuration (0.05), not company 02's 9.
				Assert.Equal(0.05m, controle.ObterValorMaximoArredondamento());
			}
		}

		[Fact]
		public void SemNumeradorNFEEntradaUsaASerieDeSaida()
		{
			using (Ambiente ambiente = new Ambiente(Dados("N")))
			{
				ControleConfiguracaoNotasFiscais controle = new ControleConfiguracaoNotasFiscais(ambiente.Tpb);
				// With NumeradorNFE "N" an entry note reads the "S" row, 100.
				Assert.Equal(100, controle.ObterProximoNumeroNFE("1", "E"));
				controle.AtualizarProximoNumeroNotaFiscal("1", "E");
				Assert.Equal(101, controle.ObterProximoNumeroNFE("1", "S"));
				// The "E" row is never touched in this mode and keeps 500.
				Assert.Equal(500L, ambiente.Valor("SELECT ProximoNumero FROM SerieNotaFiscal WHERE EntradaSaida = 'E'"));
				Assert.Equal("S", controle.ObterSeriesNotaFiscalEmpresaCorrente("E").CurrentObject.EntradaSaida);
			}
		}

		[Fact]
		public void EmpresaSemConfiguracaoDevolveOsValoresDeFalta()
		{
			// Removing configuration 1 leaves its series rows in place but leaves company 01 with
			// no configuration.
			using (Ambiente ambiente = new Ambiente(Dados("S") + "DELETE FROM ConfiguracaoNotasFiscais WHERE AutoId = 1;"))
			{
				ControleConfiguracaoNotasFiscais controle = new ControleConfiguracaoNotasFiscais(ambiente.Tpb);
				Assert.Null(controle.ConfiguracaoNotasFiscaisEmpresaCorrente);
				// The missing configuration gives -1 for the number, 0 for the rounding limit,
				// null series and false.
				Assert.Equal(-1, controle.ObterProximoNumeroNFE("1", "S"));
				Assert.Equal(0m, controle.ObterValorMaximoArredondamento());
				Assert.Null(controle.ObterSeriesNotaFiscalEmpresaCorrente("S"));
				Assert.False(controle.SerieProdutoFlorestalCadastrado());
				// Any exception type is accepted, because the test only requires that the update
				// cannot proceed.
				Assert.ThrowsAny<System.Exception>(() => controle.AtualizarProximoNumeroNotaFiscal("1", "S"));
			}
		}

		[Fact]
		public void ParametrosTrazemAsConfiguracoesEOsTresParametrosDaEmpresa()
		{
			using (Ambiente ambiente = new Ambiente(Dados("S")))
			{
				DataSet parametros = new ControleConfiguracaoNotasFiscais(ambiente.Tpb).ObterParametros();
				// Only company 01's configuration row is returned, with its IPI flag "S".
				Assert.Single(parametros.Tables["ParametroNotasFiscais"].Rows);
				Assert.Equal("S", parametros.Tables["ParametroNotasFiscais"].Rows[0]["EmpresaContribuinteIPI"]);
				DataTable internos = parametros.Tables["ParametroInterno"];
				// Three rows remain: company 01's named parameters. The 'Outro' row and company
				// 02's 'N' row are excluded; the filter needs the returned table to have columns
				// Nome and Valor.
				Assert.Equal(3, internos.Rows.Count);
				Assert.Empty(internos.Select("Nome = 'Outro' OR Valor = 'N'"));
			}
		}
	}
}
