/*
 * Exercises the invoice, entry-note and output-note print controllers on one shared data set,
 * reading the generated page line by line through Linha. Each Gerar returns a Hashtable: "Arquivo"
 * holds the HTML and "NomeArquivo" the file name, which starts with the layout kind and the
 * session user. The invoice test also checks that the same text is written under Bin/Impressao.
 * The last test lists the XML model files found from the application folder. Valor formats
 * expected amounts with the thread culture, so expectations match the printed pt-BR amounts.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using PelsaZa.SGE.Entidade;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Xunit;

namespace NotasFiscais.Testes
{
	public class ControleImpressaoTests
	{
		/// <summary>
		/// Output note 1 has a 700 product, a 300 service with 15 ISS, two instalments and an IRRF
		/// withholding. Note 2's FRETE credit (99) is inserted before note 1's (50). Entry note 1
		/// has a long first description, which forces a wrap, and a total of 1100000 to spell out.
		/// </summary>
		private const string Dados = @"
			INSERT INTO Estado (AutoId, Nome, Sigla) VALUES (1, 'Minas Gerais', 'MG');
			INSERT INTO Cidade (AutoId, Nome, EstadoMunicipio) VALUES (1, 'Sete Lagoas', 1);
			INSERT INTO Endereco (AutoId, Logradouro, Numero, Complemento, Bairro, CEP, Cidade, EstadoEndereco) VALUES (1, 'Av. Brasil', 500, '', 'Industrial', '35700100', 1, 1);
			INSERT INTO Pessoa (AutoId, Tipo, Nome, RazaoSocial, CNP, InscrEstadual, EnderecoPessoa) VALUES (1, 'J', 'Pelsa', 'Pelsa S/A', '11222333000144', '672', 1), (2, 'J', 'Aço Sul', 'Aço Sul Ltda', '98765432000110', '0011223344', 1);
			INSERT INTO Empresa (AutoId, Codigo, Pessoa) VALUES (1, '01', 1);
			INSERT INTO ConfiguracaoNotasFiscais (AutoId, EmpresaConfiguracao, CampoExtraNotasFiscais) VALUES (1, 1, '');
			INSERT INTO SerieNotaFiscal (AutoId, ConfiguracaoNotaFiscal, Serie) VALUES (1, 1, '2');
			INSERT INTO Cliente (AutoId, PessoaCliente, LogradouroCobranca, NumeroCobranca, ComplementoCobranca, BairroCobranca, CEPCobranca) VALUES (1, 2, '', '', '', '', '');
			INSERT INTO Credor (AutoId, PessoaCredor) VALUES (1, 2);
			INSERT INTO CondicaoPagamento (AutoId, Descricao) VALUES (1, '30/60 dias');
			INSERT INTO CFOp (AutoId, Codigo, Descricao) VALUES (1, '1102', 'Compra');
			INSERT INTO Unidade (AutoId, Codigo) VALUES (1, 'KG');
			INSERT INTO ClassificacaoFiscal (AutoId, Codigo, CodigoFiscal) VALUES (1, 'A', '7208.10.00');
			INSERT INTO SituacaoTributaria (AutoId, Codigo) VALUES (1, '0'), (2, '00');
			INSERT INTO Material (AutoId) VALUES (1), (2), (3);
			INSERT INTO ServicoPadronizado (AutoId, Codigo, Descricao) VALUES (1, 'MO01', 'Montagem');
			INSERT INTO ImpostoNaFonte (AutoId, Codigo, Descricao, LeiImposto) VALUES (1, 'IRRF', 'Imposto de renda', 'Lei 7.713');
			INSERT INTO NotaFiscalSaida (AutoId, Numero, Serie, CfopNota, ClienteNota, CondicaoPagamentoNota, DataEmissao, Observacoes, ValorTotalNota, ValorTotalISS)
				VALUES (1, 1501, 1, 1, 1, 1, '2026-03-12', '', 1000.5, 15), (2, 1502, 1, 1, 1, 1, '2026-03-12', '', 234.06, 0);
			INSERT INTO ItemNFSProduto (NFSItem, MaterialItem, SituacaoTributariaItemA, SituacaoTributariaItemB, UnidadeItem, ClassificacaoFiscalItem, DescricaoMaterial, Quantidade, ValorTotal)
				VALUES (1, 1, 1, 2, 1, 1, 'Ferro gusa', 2, 700);
			INSERT INTO ItemNFSServico (NFSItem, ServicoItem, UnidadeItem, ValorTotal, AliquotaISS, ValorISS) VALUES (1, 1, 1, 300, 0.05, 15);
			INSERT INTO DocumentosReceber (AutoId, NumeroDocumento, DataVencimentoDocumento, ValorDocumentoReceber, TotalaReceber)
				VALUES (1, '77/1', '2026-04-01', 1234.56, 1234.56), (2, '1501/1', '2026-04-11', 600, 600), (3, '1501/2', '2026-05-11', 400.5, 400.5);
			INSERT INTO DocumentoReceberNFS (DocReceber, NFSOrigem) VALUES (2, 1), (3, 1);
			INSERT INTO ImpostoNFS (NFSOrigem, ImpostoNota, Percentual, Valor) VALUES (1, 1, 0.015, 4.5);
			INSERT INTO CreditoDebitoComplementar (AutoId, Codigo) VALUES (1, 'FRETE');
			INSERT INTO CreditoDebitoComplementarNFS (NotaFiscalSaida, CreditoDebitoComplementar, Valor) VALUES (2, 1, 99), (1, 1, 50);
			INSERT INTO Fatura (AutoId, Numero, DataEmissao, ClienteFatura, CondicaoPagamentoFatura) VALUES (1, 77, '2026-03-02', 1, 1);
			INSERT INTO FaturaNotaFiscal (FaturaNota, NotaFiscal) VALUES (1, 1), (1, 2);
			INSERT INTO NotaFiscalEntrada (AutoId, Fornecedor, CFOPNota, Numero, DataEmissao, Observacao, ValorProdutos, ValorTotal)
				VALUES (1, 1, 1, 4321, '2026-03-10', '', 1500, 1100000);
			INSERT INTO ItemNFEProduto (NFEItem, MaterialItem, SituacaoTributariaItemA, SituacaoTributariaItemB, UnidadeCompra, ClassificacaoFiscalItem, DescricaoMaterial, Quantidade, ValorTotal)
				VALUES (1, 1, 1, 2, 1, 1, 'Chapa grossa de aço carbono laminada a quente', 100, 500),
				       (1, 2, 1, 2, 1, 1, 'Barra redonda', 200, 500), (1, 3, 1, 2, 1, 1, 'Tubo quadrado', 50, 500);
			INSERT INTO ItemNFEServico (NFSItem, ServicoItem, UnidadeItem, Quantidade, ValorTotal) VALUES (1, 1, 1, 4, 200);
			INSERT INTO ImpostoNFE (NFEOrigem, ImpostoNota, Percentual, Valor) VALUES (1, 1, 0.015, 3);";

		/// <summary>
		/// Line n (1-based) of the printed page.
		/// </summary>
		private static string Linha(Hashtable impressao, int n)
		{
			// Adding 6 skips the tag and one further character, so n = 1 is the first printed
			// line.
			string html = (string)impressao["Arquivo"];
			return html.Substring(html.IndexOf("<pre>") + 6).Split('\n')[n - 1];
		}

		private static string Valor(decimal valor)
		{
			// "N" uses the current culture's group separator and two decimals, e.g. 1234.56
			// becomes "1.234,56" in pt-BR.
			return valor.ToString("N");
		}

		[Fact]
		public void FaturaComDuplicataExtensoEmTresLinhasENotasEmDuasColunas()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				Fatura fatura = new Fatura(ambiente.Tpb);
				fatura.Load(1);
				DocumentosReceber duplicata = new DocumentosReceber(ambiente.Tpb);
				duplicata.Load(1);
				Hashtable impressao = new ControleImpressaoFatura(ambiente.Tpb, fatura, duplicata).Gerar();

				// The printed file is written with the returned name under Bin/Impressao in the
				// application folder.
				string arquivo = Path.Combine(AppContext.BaseDirectory, "Bin", "Impressao", (string)impressao["NomeArquivo"]);
				Assert.StartsWith("FATURAADMIN", (string)impressao["NomeArquivo"]);
				Assert.Equal(impressao["Arquivo"], File.ReadAllText(arquivo));
				Assert.Equal("         77", Linha(impressao, 2).Substring(0, 11));
				Assert.EndsWith(Valor(1234.56m) + "    77/1", Linha(impressao, 4).Substring(0, 36).TrimEnd());
				Assert.Equal("         mil duzentos e trinta e quatro reais e cinquenta e seis", Linha(impressao, 13));
				Assert.StartsWith("         centavos* * *", Linha(impressao, 14));
				Assert.StartsWith("         * * *", Linha(impressao, 15));
				// The filler never runs past 69 characters on either line.
				Assert.True(Linha(impressao, 14).Length <= 69 && Linha(impressao, 15).Length <= 69);
				// Note 1501 starts the first column with a leading space.
				Assert.Equal(" 1501", Linha(impressao, 17).Substring(0, 5));
				// Its value ends before character 30.
				Assert.EndsWith(Valor(1000.5m), Linha(impressao, 17).Substring(0, 30));
				// The second note's number starts at index 36.
				Assert.Equal("1502", Linha(impressao, 17).Substring(36, 4));
				Assert.EndsWith(Valor(234.06m), Linha(impressao, 17));
				Assert.Equal(string.Empty, Linha(impressao, 18));
			}
		}

		[Fact]
		public void NotaDeEntradaContinuaADescricaoNaLinhaSeguinte()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				// The model file name and entry note 1 are given directly, with no entity loaded.
				Hashtable impressao = new ControleImpressaoNotaFiscalEntrada(ambiente.Tpb, "NOTAFISCALENTRADA.xml", 1).Gerar();

				// The supplier line shows the RazaoSocial, not the short Nome.
				Assert.StartsWith("Aço Sul Ltda", Linha(impressao, 5));
				// The long description is cut at a word boundary and the classification code "A"
				// follows the first part.
				Assert.StartsWith("1      Chapa grossa de aço carbono    A", Linha(impressao, 12));
				// The continuation goes on the next line, indented to the description column.
				Assert.Equal("       laminada a quente", Linha(impressao, 13));
				// The wrap shifts the next items down one line.
				Assert.StartsWith("2      Barra redonda", Linha(impressao, 14));
				Assert.StartsWith("3      Tubo quadrado", Linha(impressao, 15));
				Assert.Equal(string.Empty, Linha(impressao, 16));
				Assert.StartsWith("MO01   Montagem", Linha(impressao, 19));
				// The service line ends with its 200 value.
				Assert.EndsWith(Valor(200m), Linha(impressao, 19));
				Assert.StartsWith("IRRF   Imposto de renda", Linha(impressao, 26));
				// The withheld IRRF of 3 is shown in parentheses.
				Assert.EndsWith("(" + Valor(3m) + ")", Linha(impressao, 26));
				// 1497 equals the 1500 products value less the 3 of IRRF.
				Assert.EndsWith(Valor(1497m), Linha(impressao, 31));
				// The 1100000 total is spelled out.
				Assert.Equal("um milhão e cem mil reais", Linha(impressao, 32));
			}
		}

		[Fact]
		public void NotaDeSaidaComParcelasServicoECampoPersonalizado()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				Hashtable campos = new Hashtable();
				campos["MENSAGEM"] = "Entregar na portaria 2";
				Hashtable impressao = new ControleImpressaoNotaFiscalSaida(ambiente.Tpb, "NOTAFISCALSAIDA.xml", 1, campos).Gerar();

				Assert.StartsWith("NotaFiscalSaidaADMIN", (string)impressao["NomeArquivo"]);
				// The note number is zero-padded to six digits and followed by the series text "2"
				// from SerieNotaFiscal 1.
				Assert.EndsWith("001501     2", Linha(impressao, 1));
				// Instalments come from the note's DocumentoReceberNFS rows, two per line, the
				// second starting at index 40.
				Assert.Equal("1501/1       11/04/2026", Linha(impressao, 10).Substring(0, 23));
				Assert.Equal("1501/2       11/05/2026", Linha(impressao, 10).Substring(40, 23));
				// The last instalment's value ends the line.
				Assert.EndsWith(Valor(400.5m), Linha(impressao, 10));
				Assert.StartsWith("1      Ferro gusa", Linha(impressao, 15));
				// The product value 700 ends within the first 100 characters of the item line.
				Assert.EndsWith(Valor(700m), Linha(impressao, 15).Substring(0, 100));
				Assert.StartsWith("MO01   Montagem", Linha(impressao, 22));
				Assert.Equal(Valor(15m), Linha(impressao, 25).Substring(61, 12).Trim());
				// The stored fraction 0.015 prints as a percentage, 1,50%.
				Assert.Equal("1,50%", Linha(impressao, 29).Substring(0, 10).Trim());
				// The FRETE credit of this invoice, not the first one of any invoice.
				Assert.Equal(Valor(50m), Linha(impressao, 29).Substring(87, 13).Trim());
				Assert.EndsWith("Entregar na portaria 2", Linha(impressao, 47));

				// A receivable given to the constructor replaces the invoice's instalments.
				NotaFiscalSaida nota = new NotaFiscalSaida(ambiente.Tpb);
				// This overload takes a loaded note and a receivable.
				nota.Load(1);
				DocumentosReceber duplicata = new DocumentosReceber(ambiente.Tpb);
				duplicata.Load(1);
				impressao = new ControleImpressaoNotaFiscalSaida(ambiente.Tpb, "NOTAFISCALSAIDA.xml", nota, duplicata).Gerar();
				// Receivable 77/1 takes the instalment slot at index 40.
				Assert.Equal("77/1", Linha(impressao, 10).Substring(40, 4));
				// No custom-field table goes to this overload, so MENSAGEM stays empty.
				Assert.DoesNotContain("portaria", Linha(impressao, 47));
			}
		}

		[Fact]
		public void ListaOsModelosPelaRaiz()
		{
			// Only the application folder is needed; no database is opened.
			string pasta = AppContext.BaseDirectory;
			// The invoice listing returns only the FATURAXML model.
			DataTable fatura = ControleImpressaoFatura.ObterArquivosXML(pasta, "01", "").Tables["Arquivos"];
			// With an empty third argument the entry listing returns both note models, entry
			// first.
			DataTable entrada = ControleImpressaoNotaFiscalEntrada.ObterArquivosXML(pasta, "01", "").Tables["Arquivos"];
			// The third argument narrows the output listing to the one matching model.
			DataTable saida = ControleImpressaoNotaFiscalSaida.ObterArquivosXML(pasta, "01", "NOTAFISCALSAIDA").Tables["Arquivos"];
			Assert.Equal("FATURAXML.xml", fatura.Rows[0]["Arquivo"]);
			Assert.Equal(1, fatura.Rows.Count);
			Assert.Equal("NOTAFISCALENTRADA.xml", entrada.Rows[0]["Arquivo"]);
			Assert.Equal("NOTAFISCALSAIDA.xml", entrada.Rows[1]["Arquivo"]);
			Assert.Equal(2, entrada.Rows.Count);
			Assert.Equal("NOTAFISCALSAIDA.xml", saida.Rows[0]["Arquivo"]);
			Assert.Equal(1, saida.Rows.Count);
		}
	}
}
