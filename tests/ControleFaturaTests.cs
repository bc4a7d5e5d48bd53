/*
 * Checks GerarFaturaImpressao, which lays out an invoice as preformatted text inside an HTML page.
 * Each PosicaoCampoFatura row of model 1 places one field code between lines LI..LF and columns
 * CI..CF. The test splits the text after "<pre>" into lines and checks each placement, with
 * amounts in the pt-BR format set by Ambiente. Model 2 has a height of 0 and shows that a model
 * without a size is refused.
 */
using System;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Xunit;

namespace NotasFiscais.Testes
{
	public class ControleFaturaTests
	{
		private const string Dados = @"
			INSERT INTO Estado (AutoId, Nome) VALUES (1, 'Minas Gerais');
			INSERT INTO Cidade (AutoId, Nome) VALUES (1, 'Sete Lagoas');
			INSERT INTO Endereco (AutoId, Logradouro, Numero, Complemento, Bairro, CEP, Cidade, EstadoEndereco) VALUES (1, 'Rua A', 12, '', 'Centro', '35700000', 1, 1);
			INSERT INTO Pessoa (AutoId, Nome, CNP, InscrEstadual, EnderecoPessoa) VALUES (1, 'Ferro Forte', '12345678000190', '0623', 1);
			INSERT INTO Cliente (AutoId, PessoaCliente, LogradouroCobranca, CEPCobranca) VALUES (1, 1, '', '');
			INSERT INTO CondicaoPagamento (AutoId, Descricao) VALUES (1, '30 dias');
			INSERT INTO NotaFiscalSaida (AutoId, Numero, ValorTotalNota) VALUES (1, 1501, 1000.5), (2, 1502, 234.06), (3, 1503, 50);
			INSERT INTO Fatura (AutoId, Numero, DataEmissao, ClienteFatura, CondicaoPagamentoFatura) VALUES (1, 77, '2026-03-02', 1, 1);
			INSERT INTO FaturaNotaFiscal (FaturaNota, NotaFiscal) VALUES (1, 1), (1, 2), (1, 3);
			INSERT INTO DocumentosReceber (AutoId, NumeroDocumento, DataVencimentoDocumento, ValorDocumentoReceber) VALUES (1, '77/1', '2026-04-01', 1234.56);
			INSERT INTO ModeloImpressaoFatura (AutoId, TamanhoFonte, Altura, Largura) VALUES (1, 12, 10, 20), (2, 12, 0, 20);
			INSERT INTO PosicaoCampoFatura (ModeloImpressaoCampo, CampoDaFatura, LI, LF, CI, CF) VALUES
				(1, 'NFAT2', 1, 1, 5, 14), (1, 'VAL2', 1, 1, 18, 30), (1, 'NDUP2', 1, 1, 32, 41), (1, 'DTVENC2', 1, 1, 50, 59),
				(1, 'NOMS3', 2, 2, 10, 60), (1, 'ENDS3', 3, 3, 10, 70), (1, 'CIDS3', 4, 4, 10, 40), (1, 'ESTS3', 4, 4, 45, 60),
				(1, 'CNPJS2', 5, 5, 10, 30), (1, 'IES2', 5, 5, 45, 60), (1, 'CONDPG', 6, 6, 10, 40), (1, 'DTEMIS', 6, 6, 50, 59),
				(1, 'VE5', 7, 9, 10, 40), (1, 'NUMNF11', 11, 12, 2, 10), (1, 'VNF11', 11, 12, 15, 25), (1, 'NUMNF21', 11, 12, 30, 38),
				(1, 'VNF21', 11, 12, 50, 60), (1, 'NFAT2', 14, 14, 1, 10);";

		[Fact]
		public void FaturaEmTextoPeloModeloGravado()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				// The second argument picks the print model: 1 is complete, and 2 is the one
				// rejected further down.
				string fatura = new ControleFatura(ambiente.Tpb).GerarFaturaImpressao(1, 1, 1, true);
				string[] linhas = fatura.Substring(fatura.IndexOf("<pre>") + 5).Split('\n');

				// The page size comes from model 1's Altura 10 and Largura 20.
				Assert.StartsWith("<html><head><style><!--@page {size: 10cm 20cm}--></style>", fatura);
				// Columns are 1-based: CI 5 puts 77 after four spaces, and the due date prints day
				// first.
				Assert.Equal("    77                 1234,56 77/1              01/04/2026", linhas[0].TrimEnd());
				Assert.Equal("         Ferro Forte", linhas[1].TrimEnd());
				// Only the start of the address is compared; the rest of that line is not checked.
				Assert.Equal("         Rua A, 12", linhas[2].Substring(0, 18));
				Assert.Equal("         Sete Lagoas                        Minas Gerais", linhas[3].TrimEnd());
				Assert.Equal("         12345678000190                     0623", linhas[4].TrimEnd());
				Assert.Equal("         30 dias                                 02/03/2026", linhas[5].TrimEnd());
				// The spelled amount wraps at word boundaries inside columns 10 to 40, filling the
				// three lines of VE5.
				Assert.Equal("         mil duzentos e trinta e quatro", linhas[6].TrimEnd());
				Assert.Equal("         reais e cinquenta e seis", linhas[7].TrimEnd());
				Assert.Equal("         centavos", linhas[8].TrimEnd());
				// Two notes a line, each number and value at its field's column, from line 11 on.
				Assert.Equal(string.Empty, linhas[9].Trim());
				Assert.Equal(" 1501         1000,50        1502                234,06", linhas[10].TrimEnd());
				Assert.Equal(" 1503         50,00", linhas[11].TrimEnd());
				Assert.Equal(string.Empty, linhas[12].Trim());
				// The second NFAT2 position starts at column 1, so 77 prints with no indent.
				Assert.Equal("77", linhas[13].TrimEnd());

				// A model with no size is refused with message 15.
				Exception erro = Assert.Throws<Exception>(delegate { new ControleFatura(ambiente.Tpb).GerarFaturaImpressao(1, 2, 1, true); });
				// Only the start of the message is fixed.
				Assert.StartsWith("Modelo de fatura inválido", erro.Message);
			}
		}
	}
}
