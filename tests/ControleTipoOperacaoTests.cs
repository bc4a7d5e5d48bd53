/*
 * Checks ControleTipoOperacao against a database that Ambiente seeds from the Dados script and
 * disposes after each test. One test reads the option table built for an operation type, and the
 * other reads its list of possible CFOPs. Each covers three cases: an operation with full data,
 * one with no CFOP links or optional values, and an id with no row.
 */
using System;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Telos.Collections;
using Xunit;

namespace NotasFiscais.Testes
{
	public class ControleTipoOperacaoTests
	{
		/// <summary>
		/// Operation 1 links three CFOPs, each flagged as default for one scope, and has a negative
		/// COFINS rate; operation 2 has no links and NULL document type and tax situation.
		/// </summary>
		private const string Dados = @"
			INSERT INTO Empresa (AutoId, Codigo) VALUES (1, '01');
			INSERT INTO CFOp (AutoId, Codigo, Tipo) VALUES (1, '5102', 'S'), (2, '6102', 'S'), (3, '7102', 'E');
			INSERT INTO SituacaoTributaria (AutoId) VALUES (4);
			INSERT INTO TipoDocumento (AutoId) VALUES (7);
			INSERT INTO TipoOperacaoNF (AutoId, EntradaSaida, ContasReceber, AliquotaPIS, AliquotaCOFINS, TipoDocCP, SituacaoTributariaTabB)
				VALUES (1, 'S', 'S', 1.65, -3, 7, 4), (2, 'E', 'N', 0, 0, NULL, NULL);
			INSERT INTO CFOPossivel (TipoOperacaoRelacao, CFOPRelacao, PadraoDentroEstado, PadraoForaEstado, PadraoExterior)
				VALUES (1, 1, 1, 0, 0), (1, 2, 0, 1, 0), (1, 3, 0, 0, 1);";

		[Fact]
		public void OpcoesTrazemOsCFOPsPadraoEZeramAliquotaNegativa()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleTipoOperacao controle = new ControleTipoOperacao(ambiente.Tpb);
				TelosHashTable opcoes = controle.MontarOpcoesTipoOperacao(1);
				Assert.Equal("5102", opcoes["CFOPPadraoDentroEstado"]);
				Assert.Equal("6102", opcoes["CFOPPadraoForaEstado"]);
				Assert.Equal("7102", opcoes["CFOPPadraoExterior"]);
				Assert.Equal(1.65m, opcoes["AliquotaPIS"]);
				// COFINS seeded as -3 comes back as 0, while PIS 1.65 passes through unchanged.
				Assert.Equal(0m, opcoes["AliquotaCOFINS"]);
				Assert.Equal(7, opcoes["TipoDocCP"]);
				Assert.Equal("4", opcoes["SituacaoTributariaB"]);
				Assert.Equal("S", opcoes["CR"]);

				TelosHashTable semPadrao = controle.MontarOpcoesTipoOperacao(2);
				Assert.Equal(string.Empty, semPadrao["CFOPPadraoDentroEstado"]);
				Assert.Equal(string.Empty, semPadrao["CFOPPadraoExterior"]);
				Assert.Equal(string.Empty, semPadrao["SituacaoTributariaB"]);
				// A NULL TipoDocCP leaves the key out instead of storing an empty value.
				Assert.False(semPadrao.Contains("TipoDocCP"));

				Assert.Null(controle.MontarOpcoesTipoOperacao(99));
			}
		}

		[Fact]
		public void CFOsPossiveisSaoSerializadosNaOrdemCarregada()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleTipoOperacao controle = new ControleTipoOperacao(ambiente.Tpb);
				TelosHashTable cfops = controle.MontarCFOsPossiveisTipoOperacao(1);
				Assert.Equal(3, cfops.Count);
				// Entries follow seed order: index 0 holds 5102, and index 2 holds 7102, whose
				// type is 'E'.
				Assert.Contains("\"5102\"", (string)cfops[0]);
				Assert.Contains("\"E\"", (string)cfops[2]);
				// An operation with no links gives an empty table, unlike the null returned for a
				// missing id.
				Assert.Empty(controle.MontarCFOsPossiveisTipoOperacao(2));
				Assert.Null(controle.MontarCFOsPossiveisTipoOperacao(99));
			}
		}
	}
}
