/*
 * Checks the outgoing-note billing report in its default, filtered, product-detail and item-detail
 * forms, and the daily sales report, against the data script shared with the other notes test
 * class. Each test opens a fresh Ambiente seeded with that script and builds the controller on its
 * Tpb. It then compares named result tables column by column through that class's Coluna helper.
 */
using System;
using System.Data;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Xunit;

namespace NotasFiscais.Testes
{
	public class ControleRelatorioNotaFiscalSaidaTests
	{
		/// <summary>
		/// Because the script is shared, any change to it means retracing the expected values here
		/// as well as in the other class.
		/// </summary>
		private const string Dados = ControleRelatorioNotasFiscaisTests.Dados;

		[Fact]
		public void FaturamentoSaidaNasTresFormas()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleRelatorioNotaFiscalSaida controle = new ControleRelatorioNotaFiscalSaida(ambiente.Tpb);
				// Only notes 100 to 103 come back; note 200 of company 02 does not. Beta's empty
				// corporate name, Gama's NULL one and Gama's address with no state all read as
				// empty text through Coluna.
				DataSet completo = controle.RelatorioGeralFaturamentoSaida("", 0, 0, DateTime.MinValue, DateTime.MinValue, 0, "", "", 0, 0);
				Assert.Equal("100|101|102|103", ControleRelatorioNotasFiscaisTests.Coluna(completo.Tables["Result"], "NotaFiscalSaidaNumero"));
				Assert.Equal("Alfa Ltda|||", ControleRelatorioNotasFiscaisTests.Coluna(completo.Tables["Result"], "PessoaRazaoSocial"));
				Assert.Equal("Minas Gerais|São Paulo|São Paulo|", ControleRelatorioNotasFiscaisTests.Coluna(completo.Tables["Result"], "PessoaEstado"));
				// There are five product rows, one per item of notes 100 to 103 in item order,
				// including cancelled note 101's Lingote. M1 belongs to group 01.01 (Aços finos)
				// and M2 to group 02 (Ferros).
				Assert.Equal("Aços finos|Ferros|Ferros|Aços finos|Ferros", ControleRelatorioNotasFiscaisTests.Coluna(completo.Tables["Produtos"], "GrupoDescricao"));
				Assert.False(completo.Tables["Produtos"].Columns.Contains("PessoaNome"));
				Assert.Equal("Corte", ControleRelatorioNotasFiscaisTests.Coluna(completo.Tables["Servicos"], "ServicoDescricao"));

				DataSet filtrado = controle.RelatorioGeralFaturamentoSaida(null, 0, 1, DateTime.MinValue, DateTime.MinValue, 1, "S", "N", 0, 3);
				Assert.Equal("100", ControleRelatorioNotasFiscaisTests.Coluna(filtrado.Tables["Result"], "NotaFiscalSaidaNumero"));
				Assert.Equal("M2", ControleRelatorioNotasFiscaisTests.Coluna(filtrado.Tables["Produtos"], "ProdutoCodigo"));
				Assert.Equal(0, filtrado.Tables["Servicos"].Rows.Count);

				DataTable produtos = controle.RelatorioGeralFaturamentoSaida("DetalhesProdutos", 2, 0, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), 0, "S", "S", 2, 0).Tables["Result"];
				Assert.Equal("101:500,00:Beta", produtos.Rows[0]["NotaFiscalSaidaNumero"] + ":" + produtos.Rows[0]["ProdutoValorTotal"] + ":" + produtos.Rows[0]["PessoaNome"]);

				DataTable itens = controle.RelatorioGeralFaturamentoSaida("DetalhesItens", 0, 0, DateTime.MinValue, DateTime.MinValue, 0, "", "N", 0, 0).Tables["Result"];
				// Only the items of notes 100 and 103 remain, with note 100's service last. The
				// 500 item of note 101 and the 300 item of note 102 are absent.
				Assert.Equal("Barra fina|Lingote|Lingote|Corte", ControleRelatorioNotasFiscaisTests.Coluna(itens, "ItemDescricao"));
				Assert.Equal("600,00|400,00|200,00|100,00", ControleRelatorioNotasFiscaisTests.Coluna(itens, "ItemValorTotal"));
				Assert.Equal("M1|M1", ControleRelatorioNotasFiscaisTests.Coluna(controle.RelatorioGeralFaturamentoSaida("DetalhesItens", 0, 0, DateTime.MinValue, DateTime.MinValue, 0, "", "", 0, 1).Tables["Result"], "ItemCodigo"));
			}
		}

		[Fact]
		public void VendaDiariaSemCanceladas()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleRelatorioNotaFiscalSaida controle = new ControleRelatorioNotaFiscalSaida(ambiente.Tpb);
				DataTable dia = controle.VendaDiaria(0, new DateTime(2024, 3, 1)).Tables["Result"];
				// Note 100 is the only note dated March 1. Its agent is shown by description
				// (Carlos), while the client is shown by person name (Alfa).
				Assert.Equal("100:1100,00:Alfa:Carlos", dia.Rows[0]["NotaFiscalSaidaNumero"] + ":" + dia.Rows[0]["NotaFiscalSaidaValorTotal"] + ":" + dia.Rows[0]["PessoaNome"] + ":" + dia.Rows[0]["AgenteDescricao"]);
				Assert.Equal(1, dia.Rows.Count);
				// Note 101 is the only note on March 2 and it is cancelled, so the day lists
				// nothing.
				Assert.Equal(0, controle.VendaDiaria(0, new DateTime(2024, 3, 2)).Tables["Result"].Rows.Count);
				Assert.Equal(0, controle.VendaDiaria(2, new DateTime(2024, 3, 1)).Tables["Result"].Rows.Count);
			}
		}
	}
}
