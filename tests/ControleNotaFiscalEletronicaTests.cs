/*
 * Generates electronic invoice XML for output note 10 and entry note 40, then checks the file
 * written under Bin/ArquivoEletronico, the access key stored back on the note, and selected XML
 * elements. The first two tests delete their file first, so the File.ReadAllText comparison proves
 * the file came from this run. Texto lets plain paths query the namespaced document and joins
 * multiple matches with "|". The last two tests cover a check digit from remainder 1, and an
 * unknown tax code that stops generation before any file exists.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Xunit;

namespace NotasFiscais.Testes
{
	public class ControleNotaFiscalEletronicaTests
	{
		// Company 01 (MG) issues outgoing invoice 10 (no. 1234, two items of CST 00 and 40, IPI on the
		// first, two instalments, two referenced invoices, a carrier) and receives incoming invoice 40
		// (no. 555, two items, complementary credit/debit, INSS withheld, a referenced invoice).
		private const string Dados = @"
			INSERT INTO Pais (AutoId, Nome, CodigoBACEN) VALUES (1, 'Brasil', '1058');
			INSERT INTO Estado (AutoId, Sigla, CodigoIBGE) VALUES (1, 'MG', '31'), (2, 'SP', '35');
			INSERT INTO Cidade (AutoId, Nome, CodigoIBGE) VALUES (1, 'Belo Horizonte', '3106200'), (2, 'São Paulo', '3550308');
			INSERT INTO Endereco (AutoId, Logradouro, Numero, Complemento, Bairro, CEP, Cidade, EstadoEndereco, PaisEndereco) VALUES
				(1, 'Avenida Afonso Pena', 100, '', 'Centro', '30130000', 1, 1, 1), (2, 'Rua São João', 200, 'Sala 3', 'Consolação', '01035000', 2, 2, 1);
			INSERT INTO Pessoa (AutoId, Tipo, Nome, RazaoSocial, CNP, InscrEstadual, InscrMunicipal, EnderecoPessoa) VALUES
				(1, 'J', 'Pelsa Aços', 'Pelsa Indústria e Comércio Ltda', '12345678000195', '062.123.456/0001', '', 1),
				(2, 'J', 'Ferragens', 'Ferragens São João Ltda', '98765432000110', '123.456.789.110', '', 2),
				(3, 'J', 'Rápido', 'Transportes Rápidos Ltda', '11222333000181', '', '', 1);
			INSERT INTO Telefone (PessoaTelefone, DDD, Numero) VALUES (1, 31, '3333-4444');
			INSERT INTO Empresa (AutoId, Codigo, Pessoa, CNAE) VALUES (1, '01', 1, '');
			INSERT INTO ConfiguracaoNotasFiscais (EmpresaConfiguracao, FormatoImpressaoDANFE) VALUES (1, 1);
			INSERT INTO ParametroInterno (NomeParametro, Valor, FiltroEmpresa) VALUES ('IdentificacaoAmbiente', '2', '01');
			INSERT INTO ParametroGlobal (VersaoBase) VALUES ('2.3.1');
			INSERT INTO Cliente (AutoId, PessoaCliente, CodigoSuframa) VALUES (1, 2, '');
			INSERT INTO Credor (AutoId, PessoaCredor) VALUES (2, 2), (3, 3);
			INSERT INTO CFOp (AutoId, Codigo, Descricao) VALUES (1, '6101', 'Venda de produção'), (2, '2101', 'Compra para industrialização');
			INSERT INTO TipoOperacaoNF (AutoId, ContasReceber, ContasPagar, FinalidadeEmissao) VALUES (1, 'S', 'S', 1);
			INSERT INTO CondicaoPagamento (AutoId) VALUES (1);
			INSERT INTO ParcelaCondicaoPagamento (CondicaoPgto, NumeroDias) VALUES (1, 30), (1, 60);
			INSERT INTO ClassificacaoFiscal (AutoId, CodigoFiscal, Genero) VALUES (1, '7214.20.00', '72');
			INSERT INTO Material (AutoId, Codigo) VALUES (1, 'BR-10');
			INSERT INTO Unidade (AutoId, Codigo) VALUES (1, 'KG');
			INSERT INTO SituacaoTributaria (AutoId, Codigo) VALUES (1, '0'), (2, '00'), (3, '40'), (4, '50'), (5, '60');
			INSERT INTO SerieNotaFiscal (AutoId, Serie) VALUES (1, '1');
			INSERT INTO NotaFiscalSaida (AutoId, EmpresaNota, ClienteNota, CfopNota, TipoOperacaoNota, CondicaoPagamentoNota, Serie, Numero,
				DataEmissao, DataSaida, EmbarqueLocal, Observacoes, ObservacaoNotasFilhas, TransportadorNota, TransportadorNome, ResponsavelFrete,
				Placa, UFPlacaTransportador, Especie, Marca, NumeroVolumes, QuantidadeVolumes, PesoBruto, PesoLiquido, ValorTotalProdutos,
				ValorTotalCOFINS, ValorTotalPIS, ValorTotalNota, ValorTotalICMS, ValorTotalIPI, ValorSeguro)
				VALUES (10, 1, 1, 1, 1, 1, 1, 1234, '2009-03-15', '2009-03-16', '', 'Pedido de exportação', '', 3, '', 'D',
				'abc-1234', 'mg', 'Caixa', '', '', '10', 1234.5, 1200, 1000, 76, 16.5, 1040, 54, 30, 10);
			INSERT INTO NotaFiscalSaida (AutoId, EmpresaNota, Serie, Numero, DataEmissao, ChaveAcessoNFe) VALUES
				(11, 1, 1, 900, '2009-02-10', ''), (12, 1, 1, 1100, '2009-03-01', 'NFe31090312345678000195550010000011000000011001');
			INSERT INTO NotaFiscalSaidaReferencia (NFSOrigem, NotaFiscalReferencia) VALUES (10, 11), (10, 12);
			INSERT INTO ItemNFSProduto (NFSItem, MaterialItem, DescricaoMaterial, CFOPItem, ClassificacaoFiscalItem, UnidadeItem,
				SituacaoTributariaItemA, SituacaoTributariaItemB, SituacaoTributariaIPI, Quantidade, ValorUnitario, ValorTotal, BaseCalculoICMS,
				AliquotaICMS, ValorICMS, AliquotaIPI, ValorIPI, AliquotaPIS, ValorPIS, AliquotaCOFINS, ValorCOFINS) VALUES
				(10, 1, 'Vergalhão de aço', 1, 1, 1, 1, 2, 4, 2, 150, 300, 300, 0.18, 54, 0.1, 30, 0.0165, 4.95, 0.076, 22.8),
				(10, NULL, 'Arame', 1, 1, 1, 1, 3, 4, 3, 233.3333, 700, 0, 0, 0, 0, 0, 0.0165, 11.55, 0.076, 53.2);
			INSERT INTO DocumentosReceber (AutoId, NumeroDocumento, DataVencimentoDocumento, ValorDocumentoReceber) VALUES
				(30, '1234/1', '2009-04-15', 520), (31, '1234/2', '2009-05-15', 520), (32, '900/1', '2009-03-10', 77);
			INSERT INTO DocumentoReceberNFS (DocReceber, NFSOrigem) VALUES (30, 10), (31, 10), (32, 11);
			INSERT INTO ImpostoNaFonte (AutoId) VALUES (1), (2);
			INSERT INTO ConfiguracaoCarvao (EmpresaConfigurada, ContribuicaoSocial) VALUES (1, 1);
			INSERT INTO NotaFiscalEntrada (AutoId, Fornecedor, EmpresaNota, TipoNFE, TipoOperacaoNota, CFOPNota, CondicaoPagamentoNota, Numero, Serie,
				DataEmissao, DataRecebimento, Observacao, TransportadorNota, TransportadorNome, ResponsavelFrete, PlacaTransportador, UFPlacaTransportador,
				Especie, Marca, NumeroVolumes, QuantidadeVolumes, PesoBruto, PesoLiquido, BaseCalculoICMS, ValorICMS, ValorIPI, ValorPIS, ValorCofins,
				ValorProdutos, ValorSeguro, Despesas, Desconto, ValorTotal)
				VALUES (40, 2, 1, 'N', 1, 2, 1, 555, '1', '2009-03-20', '2009-03-21', 'Devolução', NULL, '', 'E', '', '',
				'Granel', '', '', 2, 5000, 4980.5, 300, 36, 30, 16.5, 76, 1000, 10, 5, 0, 1045);
			INSERT INTO NotaFiscalEntrada (AutoId, EmpresaNota, Numero, Serie, DataEmissao, ChaveAcessoNFe) VALUES (41, 1, 400, '2', '2009-01-05', '');
			INSERT INTO NotaFiscalEntradaReferencia (NotaFiscalEntrada, NotaFiscalReferencia) VALUES (40, 41);
			INSERT INTO CreditoDebitoComplementarNFE (NotaFiscalEntrada, TipoCreditoDebito, Valor) VALUES (40, 'C', 15), (40, 'D', 4);
			INSERT INTO ImpostoNFE (NFEOrigem, ImpostoNota, ValorBaseCalculo, Valor) VALUES (40, 2, 1000, 15), (40, 1, 1000, 23);
			INSERT INTO ItemNFEProduto (NFEItem, MaterialItem, DescricaoMaterial, Observacao, CFOPItem, ClassificacaoFiscalItem, UnidadeCompra,
				SituacaoTributariaItemA, SituacaoTributariaItemB, SituacaoTributariaIPI, Quantidade, ValorUnitario, ValorTotal, BaseCalculoICMS,
				AliquotaICMS, ValorICMS, AliquotaIPI, ValorIPI, AliquotaPIS, ValorRateadoPIS, AliquotaCOFINS, ValorRateadoCofins) VALUES
				(40, 1, 'Sucata de aço', 'Lote único', 2, 1, 1, 1, 2, 4, 3, 100, 300, 300, 0.12, 36, 0.1, 30, 0.0165, 4.95, 0.076, 22.8),
				(40, NULL, 'Carvão vegetal', '', 2, 1, 1, 1, 3, 4, 7, 100, 700, 0, 0, 0, 0, 0, 0.0165, 11.55, 0.076, 53.2);";

		/// <summary>
		/// The generated files are written here, named from the company code and the note number.
		/// </summary>
		private static readonly string Pasta = Path.Combine(AppContext.BaseDirectory, "Bin", "ArquivoEletronico");

		private static XmlDocument Ler(Hashtable resultado)
		{
			XmlDocument documento = new XmlDocument();
			documento.LoadXml((string)resultado["Arquivo"]);
			return documento;
		}

		private static string Texto(XmlDocument documento, string caminho)
		{
			XmlNamespaceManager ns = new XmlNamespaceManager(documento.NameTable);
			ns.AddNamespace("n", "http://www.portalfiscal.inf.br/nfe");
			string[] passos = caminho.Split('/');
			for (int i = 0; i < passos.Length; i++)
			{
				// Empty steps from "//" stay empty so the descendant axis survives; attribute
				// steps and "*" cannot take the prefix.
				if (passos[i].Length > 0 && passos[i][0] != '@' && passos[i] != "*")
				{
					passos[i] = "n:" + passos[i];
				}
			}
			XmlNodeList nos = documento.SelectNodes(string.Join("/", passos), ns);
			string texto = string.Empty;
			foreach (XmlNode no in nos)
			{
				// Attributes have a Value; elements have a null Value, so their InnerText is used.
				// No match returns an empty string.
				texto += (texto.Length == 0 ? "" : "|") + (no.Value ?? no.InnerText);
			}
			return texto;
		}

		[Fact]
		public void SaidaGeraOArquivoEGravaAChave()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				// The second item's ICMS was collected earlier by substitution (CST 60).
				ambiente.Executar(@"UPDATE ItemNFSProduto SET SituacaoTributariaItemB = 5, BaseCalculoSubstituicao = 700, ValorSubstituicaoTributaria = 126 WHERE DescricaoMaterial = 'Arame';
					UPDATE NotaFiscalSaida SET ObservacaoNotasFilhas = 'Remessas 900 e 1100' WHERE AutoId = 10");
				// Without the deletion, a file left by an earlier run could satisfy the
				// comparison.
				File.Delete(Path.Combine(Pasta, "01-1234-1.xml"));
				Hashtable resultado = new ControleNotaFiscalEletronicaSaida(ambiente.Tpb, 10, 1).Gerar();
				Assert.Equal("01-1234-1.xml", resultado["NomeArquivo"]);
				Assert.Equal(resultado["Arquivo"], File.ReadAllText(Path.Combine(Pasta, "01-1234-1.xml")));
				// Accents are stripped from every text in the file.
				Assert.DoesNotMatch("[^\\x00-\\x7F]", (string)resultado["Arquivo"]);
				// The key is saved on the note and equals the Id attribute checked below.
				Assert.Equal("NFe31090312345678000195550010000012340000012342", ambiente.Valor("SELECT ChaveAcessoNFe FROM NotaFiscalSaida WHERE AutoId = 10"));

				XmlDocument nfe = Ler(resultado);
				Assert.Equal("NFe31090312345678000195550010000012340000012342", Texto(nfe, "//infNFe/@Id"));
				// cDV is the key's last digit, 2.
				Assert.Equal("2|1|1", Texto(nfe, "//ide/cDV") + "|" + Texto(nfe, "//ide/tpNF") + "|" + Texto(nfe, "//ide/indPag"));
				Assert.Equal("Venda de producao|Pelsa Industria e Comercio Ltda|Ferragens Sao Joao Ltda|Rua Sao Joao|Consolacao",
					Texto(nfe, "//natOp") + "|" + Texto(nfe, "//emit/xNome") + "|" + Texto(nfe, "//dest/xNome") + "|" + Texto(nfe, "//enderDest/xLgr") + "|" + Texto(nfe, "//enderDest/xBairro"));
				// Note 11 has no key, so it is referenced by year-month and number. Note 12 is
				// referenced by its key without the "NFe" prefix.
				Assert.Equal("0902|900|31090312345678000195550010000011000000011001", Texto(nfe, "//refNF/AAMM") + "|" + Texto(nfe, "//refNF/nNF") + "|" + Texto(nfe, "//refNFe"));
				// The item with no material falls back to "CFOP" plus its CFOP code.
				Assert.Equal("BR-10|CFOP6101", Texto(nfe, "//det/prod/cProd"));
				// The CST comes from the second situation code, 00 and then 60 after the update.
				Assert.Equal("00|60", Texto(nfe, "//ICMS/*/CST"));
				// Substitution amounts print with a dot and two decimals.
				Assert.Equal("700.00|126.00", Texto(nfe, "//ICMS60/vBCST") + "|" + Texto(nfe, "//ICMS60/vICMSST"));
				// Only one item carries the text set on ObservacaoNotasFilhas.
				Assert.Equal("Remessas 900 e 1100", Texto(nfe, "//det/infAdProd"));
				// Only the first item has IPI, 30.
				Assert.Equal("30.00", Texto(nfe, "//det/imposto/IPI/IPITrib/vIPI"));
				// The unit price keeps four decimals, and the 10 of insurance is split 3 and 7 in
				// proportion to 300 and 700.
				Assert.Equal("233.3333|3.00|7.00", Texto(nfe, "//det[@nItem='2']/prod/vUnCom") + "|" + Texto(nfe, "//det/prod/vSeg"));
				// Weights print with three decimals, totals with two.
				Assert.Equal("1040.00|1234.500", Texto(nfe, "//ICMSTot/vNF") + "|" + Texto(nfe, "//vol/pesoB"));
				// Freight 'D' gives modFrete 1, the carrier's RazaoSocial is used, and the plate
				// is uppercased without its dash.
				Assert.Equal("1|Transportes Rapidos Ltda|ABC1234", Texto(nfe, "//modFrete") + "|" + Texto(nfe, "//transporta/xNome") + "|" + Texto(nfe, "//veicTransp/placa"));
				// Only note 10's receivables appear; 900/1 belongs to note 11.
				Assert.Equal("1234/1|1234/2", Texto(nfe, "//cobr/dup/nDup"));
				Assert.Equal("520.00|520.00", Texto(nfe, "//cobr/dup/vDup"));
				// The note's Observacoes become infCpl.
				Assert.Equal("Pedido de exportacao", Texto(nfe, "//infCpl"));
			}
		}

		[Fact]
		public void EntradaGeraOArquivoComImpostosRetidos()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				File.Delete(Path.Combine(Pasta, "01-555-1.xml"));
				Hashtable resultado = new ControleNotaFiscalEletronicaEntrada(ambiente.Tpb, 40, 1).Gerar();
				Assert.Equal("01-555-1.xml", resultado["NomeArquivo"]);
				Assert.Equal(resultado["Arquivo"], File.ReadAllText(Path.Combine(Pasta, "01-555-1.xml")));
				// The entry note also has its key written back.
				Assert.Equal("NFe31090312345678000195550010000005550000005550", ambiente.Valor("SELECT ChaveAcessoNFe FROM NotaFiscalEntrada WHERE AutoId = 40"));

				XmlDocument nfe = Ler(resultado);
				// An entry note gets tpNF 0, and its key's check digit is 0.
				Assert.Equal("0|0|Compra para industrializacao", Texto(nfe, "//ide/tpNF") + "|" + Texto(nfe, "//ide/cDV") + "|" + Texto(nfe, "//natOp"));
				// The referenced entry note 41 gives its own series "2" and number 400.
				Assert.Equal("0901|2|400", Texto(nfe, "//refNF/AAMM") + "|" + Texto(nfe, "//refNF/serie") + "|" + Texto(nfe, "//refNF/nNF"));
				Assert.Equal("Sucata de aco|Carvao vegetal", Texto(nfe, "//det/prod/xProd"));
				// The empty observation of the second item produces no infAdProd.
				Assert.Equal("Lote unico", Texto(nfe, "//det/infAdProd"));
				Assert.Equal("00|40", Texto(nfe, "//ICMS/*/CST"));
				// PIS uses the items' ValorRateadoPIS.
				Assert.Equal("4.95|11.55", Texto(nfe, "//det/imposto/PIS/PISAliq/vPIS"));
				// The insurance is split by the invoice's products total (1000), not its grand total.
				Assert.Equal("3.00|7.00", Texto(nfe, "//det/prod/vSeg"));
				// 20 matches expenses 5 plus credit 15, 4 matches the debit with no discount, and
				// 1045 is ValorTotal.
				Assert.Equal("20.00|4.00|1045.00", Texto(nfe, "//ICMSTot/vOutro") + "|" + Texto(nfe, "//ICMSTot/vDesc") + "|" + Texto(nfe, "//ICMSTot/vNF"));
				// The withholding comes from tax 1's row (23), not from tax 2's row (15) inserted
				// before it.
				Assert.Equal("1000.00|23.00", Texto(nfe, "//retTrib/vBCRetPrev") + "|" + Texto(nfe, "//retTrib/vRetPrev"));
				// The net weight keeps three decimals, and no cobr element exists for this note.
				Assert.Equal("4980.500|", Texto(nfe, "//vol/pesoL") + "|" + Texto(nfe, "//cobr"));
			}
		}

		[Fact]
		public void DigitoVerificadorEhZeroComResto1()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				// Number 8 makes the 43-digit key leave remainder 1 in modulo 11.
				ambiente.Executar("UPDATE NotaFiscalSaida SET Numero = 8 WHERE AutoId = 10");
				XmlDocument nfe = Ler(new ControleNotaFiscalEletronicaSaida(ambiente.Tpb, 10, 1).Gerar());
				// The Id ends in the same 0 reported as cDV.
				Assert.Equal("NFe31090312345678000195550010000000080000000080", Texto(nfe, "//infNFe/@Id"));
				Assert.Equal("0", Texto(nfe, "//ide/cDV"));
			}
		}

		[Fact]
		public void CSTDesconhecidoInterrompeAGeracao()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				// Situation 1 has code '0', which is no known CST. The number 77 gives this test a
				// file name no other test writes.
				ambiente.Executar("UPDATE ItemNFSProduto SET SituacaoTributariaItemB = 1 WHERE DescricaoMaterial = 'Arame'; UPDATE NotaFiscalSaida SET Numero = 77 WHERE AutoId = 10");
				Exception erro = Assert.Throws<Exception>(delegate { new ControleNotaFiscalEletronicaSaida(ambiente.Tpb, 10, 1).Gerar(); });
				// The message carries the unrecognised code.
				Assert.Equal("Código de substituição tributária não reconhecido: 0", erro.Message);
				// A failed generation leaves no file behind.
				Assert.False(File.Exists(Path.Combine(Pasta, "01-77-1.xml")));
			}
		}
	}
}
