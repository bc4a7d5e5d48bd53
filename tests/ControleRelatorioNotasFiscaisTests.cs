/*
 * Integration tests for the notes report controller, covering outgoing billing summaries, note
 * printouts, agent commissions, withheld taxes, tickets and the incoming-note listings. Each test
 * opens an Ambiente seeded with the Dados script, sometimes with extra SQL appended or run through
 * Executar, and builds ControleRelatorioNotasFiscais on its Tpb. The assertions read DataSet
 * tables by name, mostly through Coluna, which flattens a column into pipe-joined text. Every
 * expected value is traced by hand from the script's rows, so editing Dados means rechecking these
 * tests and the outgoing-note test class that reuses it.
 */
using System;
using System.Data;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Telos.Collections;
using Xunit;

namespace NotasFiscais.Testes
{
	public class ControleRelatorioNotasFiscaisTests
	{
		// Company 01 (02 also has a note); clients Alfa (MG), Beta (SP) and Gama (abroad, no
		// corporate name); materials of groups 01.01 and 02; outgoing notes 100 (two products and
		// a service), 101 (cancelled), 102 (Cancelada NULL), 103 (carrier, unit TON); incoming
		// charcoal notes 500 and 501 (cancelled) and a plain one, 502. Receivable 100-1 is paid in
		// two receipts, credited in March and April; two commission limits.
		internal const string Dados = @"
			INSERT INTO Pais (AutoId, Nome) VALUES (1, 'Brasil'), (2, 'Argentina');
			INSERT INTO Estado (AutoId, Nome, Sigla, PaisEstado) VALUES (1, 'Minas Gerais', 'MG', 1), (2, 'São Paulo', 'SP', 1);
			INSERT INTO Endereco (AutoId, Logradouro, Numero, EstadoEndereco, PaisEndereco) VALUES (1, 'Rua A', 10, 1, 1), (2, 'Rua B', 20, 2, 1), (3, 'Calle C', 5, NULL, 2);
			INSERT INTO Pessoa (AutoId, Tipo, Nome, RazaoSocial, CNP, InscrEstadual, EnderecoPessoa) VALUES (1, 'J', 'Siderúrgica', 'Siderúrgica SA', '11222333000181', '001', 1),
				(2, 'J', 'Alfa', 'Alfa Ltda', '22333444000155', '002', 1), (3, 'J', 'Beta', '', '33444555000166', '003', 2),
				(4, 'F', 'Carlos Agente', 'Carlos', '12345678909', NULL, 1), (5, 'J', 'Gama', NULL, NULL, NULL, 3), (6, 'F', 'Delta Carvão', '', '98765432100', '006', 2);
			INSERT INTO Telefone (PessoaTelefone, DDD, Numero) VALUES (6, 31, '3333-4444');
			INSERT INTO Empresa (AutoId, Codigo, Pessoa, Logotipo) VALUES (1, '01', 1, NULL), (2, '02', 1, X'89504E47');
			INSERT INTO CategoriaCliente (AutoId, Codigo) VALUES (1, 'VAR');
			INSERT INTO Cliente (AutoId, PessoaCliente, CategoriaClienteCliente) VALUES (1, 2, 1), (2, 3, 1), (3, 5, 1);
			INSERT INTO Credor (AutoId, PessoaCredor, Codigo) VALUES (1, 4, 501), (2, 6, 502);
			INSERT INTO AgenteComercial (AutoId, Descricao, ComissaoAgenteComercial, PercComissaoProdutos, CredorAgenteComercial) VALUES (1, 'Carlos', 'V', 0.05, 1), (2, 'Sem comissão', 'SC', 0, 1);
			INSERT INTO ConfiguracaoVendas (EmpresaConfiguracao, UsarTabelaPrecoOrcamento) VALUES (1, 0);
			INSERT INTO CFOp (AutoId, Codigo, Descricao, Tipo) VALUES (1, '5102', 'Venda', 'S'), (2, '1101', 'Compra', 'E');
			INSERT INTO CondicaoPagamento (AutoId, Codigo, Descricao) VALUES (1, '30', '30 dias');
			INSERT INTO SerieNotaFiscal (AutoId, Serie) VALUES (5, 'A');
			INSERT INTO TipoDocumento (AutoId, Codigo, Descricao) VALUES (1, 'DP', 'Duplicata'), (2, 'FT', 'Fatura');
			INSERT INTO TipoOperacaoNF (AutoId, EntradaSaida, CaracterizaVenda, Comissao, Codigo, Descricao) VALUES (1, 'S', 'S', 'S', 'VEN', 'Venda'), (2, 'E', NULL, NULL, 'CMP', 'Compra');
			INSERT INTO GrupoMateriais (AutoId, Estrutura, Descricao) VALUES (1, '01', 'Aços'), (2, '01.01', 'Aços finos'), (3, '02', 'Ferros');
			INSERT INTO Unidade (AutoId, Codigo) VALUES (1, 'KG'), (2, 'TON');
			INSERT INTO Material (AutoId, Grupo, Codigo, Descricao, Abreviatura) VALUES (1, 2, 'M1', 'Barra fina', 'BARRA'), (2, 3, 'M2', 'Lingote', 'LING');
			INSERT INTO ServicoPadronizado (AutoId, Codigo, Descricao) VALUES (1, 'S1', 'Corte');
			INSERT INTO NotaFiscalSaida (AutoId, Serie, Numero, DataEmissao, Cancelada, EmpresaNota, ClienteNota, AgenteComercialNota, CfopNota, CondicaoPagamentoNota, MeioPagamentoNota, TipoOperacaoNota,
				ValorTotalNota, ValorTotalICMS, ValorTotalIPI, ValorFrete, Desconto, QuantidadeVolumes, TransportadorNome, TransportadorNota, Placa, UFPlacaTransportador, PesoBruto, PesoLiquido) VALUES
				(1, 5, 100, '2024-03-01 00:00:00', 0, 1, 1, 1, 1, 1, 1, 1, 1100, 180, 50, 20, 0, '3', 'Transp X', NULL, 'ABC1234', 'MG', 30000, 18000),
				(2, NULL, 101, '2024-03-02 00:00:00', 1, 1, 2, 1, 1, 1, 1, 1, 500, 90, 0, 0, 0, '1', NULL, NULL, NULL, NULL, 0, 0),
				(3, NULL, 102, '2024-03-05 00:00:00', NULL, 1, 2, NULL, 1, 1, 1, 1, 300, 54, 10, 0, 5, '2', NULL, NULL, NULL, NULL, 0, 0),
				(4, NULL, 103, '2024-03-10 00:00:00', 0, 1, 3, NULL, 1, 1, 1, 1, 200, 0, 0, 0, 0, '1', NULL, 1, NULL, NULL, 0, 0),
				(5, NULL, 200, '2024-03-15 00:00:00', 0, 2, 1, NULL, 1, 1, 1, 1, 700, 126, 0, 0, 0, '1', NULL, NULL, NULL, NULL, 0, 0);
			INSERT INTO ItemNFSProduto (AutoId, NFSItem, MaterialItem, UnidadeItem, CFOPItem, DescricaoMaterial, Quantidade, ValorUnitario, ValorTotal, ValorICMS, ValorIPI, BaseCalculoICMS, ValorRateadoFrete) VALUES
				(1, 1, 1, 1, 1, 'Barra fina', 10, 60, 600, 108, 30, 600, 12), (2, 1, 2, 1, 1, 'Lingote', 5, 80, 400, 72, 20, 400, 8),
				(3, 2, 2, 1, 1, 'Lingote', 6, 83.3333, 500, 90, 0, 500, 0), (4, 3, 1, 1, 1, 'Barra fina', 3, 100, 300, 54, 10, 300, 0),
				(5, 4, 2, 2, 1, 'Lingote', 1, 200, 200, 0, 0, 0, 0);
			INSERT INTO ItemNFSServico (NFSItem, ServicoItem, UnidadeItem, Quantidade, ValorUnitario, ValorTotal, ValorISS) VALUES (1, 1, 1, 1, 100, 100, 5);
			INSERT INTO StatusDocumentosReceber (AutoId, Codigo) VALUES (1, 'Q'), (2, 'A');
			INSERT INTO DocumentosReceber (AutoId, NumeroDocumento, TipoDocumentoDocumento, ClienteDocumento, DataEmissao, ValorDocumentoReceber, TotalPrincipalRecebido, StatusDocumento) VALUES
				(1, '100-1', 1, 1, '2024-03-01 00:00:00', 1100, 1100, 1), (2, '102-1', 2, 2, '2024-03-05 00:00:00', 300, 0, 2);
			INSERT INTO DocumentoReceberNFS (DocReceber, NFSOrigem) VALUES (1, 1), (2, 3);
			INSERT INTO DocumentoBaixa (AutoId, DataCredito) VALUES (1, '2024-03-10 00:00:00'), (2, '2024-04-05 00:00:00');
			INSERT INTO Recebimento (DocumentoReceberRecebimento, DocumentoBaixaRecebimento, ValorRecebidoRecebimento) VALUES (1, 1, 550), (1, 2, 550);
			INSERT INTO Limite (LimiteInferior, LimiteSuperior, PercComissao) VALUES (0, 10, 0.04), (10.001, 100, 0.02);
			INSERT INTO Almoxarifado (AutoId) VALUES (1), (2);
			INSERT INTO Responsavel (AutoId, Codigo, Nome) VALUES (1, 'ADMIN', 'Administrador'), (2, 'JOAO', 'João');
			INSERT INTO NotaFiscalEntrada (AutoId, TelosRgDt, TelosRgUs, Fornecedor, EmpresaNota, EnderecoFornecedor, TipoOperacaoNota, CFOPNota, CondicaoPagamentoNota, Numero, Serie, TipoNota, StatusNota,
				SistemaOrigem, DataEmissao, DataRecebimento, BaseCalculoICMS, ValorICMS, ValorTotal, PesoLiquido) VALUES
				(1, '2024-03-04 10:00:00', 'ADMIN', 2, 1, 2, 2, 2, 1, 500, '1', 'N', 'P', 'CV', '2024-03-03 00:00:00', '2024-03-04 00:00:00', 1500, 270, 2100, 25500),
				(2, '2024-03-06 10:00:00', 'ADMIN', 2, 1, 2, 2, 2, 1, 501, '1', 'N', 'C', 'CV', '2024-03-06 00:00:00', '2024-03-06 00:00:00', 800, 144, 800, 9000),
				(3, '2024-03-07 10:00:00', 'JOAO', 1, 1, 1, 2, 2, 1, 502, '1', 'N', 'P', 'SG', '2024-03-07 00:00:00', '2024-03-02 00:00:00', 0, 0, 400, 0);
			INSERT INTO ItemNFEProduto (NFEItem, AlmoxarifadoItem, MaterialItem, UnidadeCompra, CFOPItem, DescricaoMaterial, Quantidade, ValorUnitario, ValorTotal, CustoTotal, BaseCalculoICMS, AliquotaICMS, ValorICMS) VALUES
				(1, 1, 1, 1, 2, 'Barra fina', 20, 100, 2000, 2000, 1500, 18, 270), (2, 1, 1, 1, 2, 'Barra fina', 8, 100, 800, 800, 800, 18, 144), (3, 2, 2, 2, 2, 'Lingote', 2, 200, 400, 400, 0, 0, 0);
			INSERT INTO ItemNFEServico (NFSItem, ServicoItem, UnidadeItem, DescricaoServico, Quantidade, ValorUnitario, ValorTotal, CustoTotal, ValorISS) VALUES (1, 1, 1, 'Frete interno', 1, 100, 100, 100, 5);
			INSERT INTO ImpostoNaFonte (AutoId, Codigo, Descricao, PercentualPadrao) VALUES (1, 'IRRF', 'Imposto de renda', 0.015);
			INSERT INTO ImpostoNFE (NFEOrigem, ImpostoNota, Percentual, Valor) VALUES (1, 1, 0.015, 31.5);
			INSERT INTO ImpostoNFS (NFSOrigem, ImpostoNota, Percentual, Valor) VALUES (1, 1, 0.015, 16.5), (4, 1, 0.04625, 13.88), (5, 1, 0.015, 10.5);
			INSERT INTO ContaApuracao (AutoId, CodigoReduzido, Descricao) VALUES (1, '401', 'Insumos');
			INSERT INTO CentroApuracao (AutoId, CodigoReduzido, Descricao) VALUES (1, '10', 'Alto-forno');
			INSERT INTO PreLancNFEApuracao (DocumentoApuracao, ContaApuracao, CentroApuracao, Valor) VALUES (1, 1, 1, 2100);
			INSERT INTO ContaContabil (AutoId, CodigoReduzido, Descricao) VALUES (1, '1101', 'Estoque'), (2, '2101', 'Fornecedores');
			INSERT INTO PreLancamentoContabilNFE (NFEOrigem, Valor, ContaCredito, ContaDebito) VALUES (1, 2100, 2, 1);
			INSERT INTO Documento (AutoId, NumeroDocumento, ValorDocumento) VALUES (1, '500', 2100);
			INSERT INTO DocumentoPagarNFE (DocPagar, NFEOrigem) VALUES (1, 1);
			INSERT INTO EstadoCompromisso (Codigo, Nome) VALUES ('PD', 'Pendente');
			INSERT INTO Compromisso (DocumentoCompromisso, Parcela, DataPrevisao, DataVencimento, Valor, SituacaoCompromissoCompromisso) VALUES (1, 1, '2024-04-03 00:00:00', '2024-04-03 00:00:00', 2100, 'PD');
			INSERT INTO Ticket (NFGerada, FornecedorCarvao, Numero, Metragem) VALUES (1, 2, 77, 60);
			INSERT INTO ReplicaDadosFiscaisTicket (NFEntrada, Metragem) VALUES (1, 58);
			INSERT INTO Variante (AutoId) VALUES (1);
			INSERT INTO ElementoQuimico (AutoId, Codigo) VALUES (1, 'C'), (2, 'Si');
			INSERT INTO FaixaVariante (VarianteFaixa, ElementoFaixaVariante, Minimo, Maximo) VALUES (1, 1, 0.01, 0.02), (1, 2, 0.1, 0.3);
			INSERT INTO Pedido (AutoId, Numero, ClientePedido) VALUES (1, 7, 1);
			INSERT INTO PedidoNotaFiscalSaida (NFS, PedidoFaturado) VALUES (1, 1);
			INSERT INTO ItemPedidoProduto (PedidoItem, ProdutoItem, VarianteItem) VALUES (1, 1, 1), (1, 2, NULL);";

		/// <summary>
		/// DateTime.MinValue is used as an open date bound; calls given it for both bounds expect
		/// notes from every day in the script.
		/// </summary>
		private static readonly DateTime Nenhuma = DateTime.MinValue;
		/// <summary>
		/// All notes of both kinds are dated in March, so Marco1 to Marco31 covers them. Receivable
		/// 100-1's second receipt, credited April 5, and the April 3 commitment fall outside this
		/// range.
		/// </summary>
		private static readonly DateTime Marco1 = new DateTime(2024, 3, 1);
		private static readonly DateTime Marco31 = new DateTime(2024, 3, 31);

		/// <summary>
		/// Convert.ToString turns DBNull into an empty string, so NULL cells show as empty slots
		/// between pipes, and a table with no rows yields an empty string. Numbers are formatted by
		/// the current culture.
		/// </summary>
		internal static string Coluna(DataTable tabela, string coluna)
		{
			string[] valores = new string[tabela.Rows.Count];
			for (int i = 0; i < valores.Length; i++)
			{
				valores[i] = Convert.ToString(tabela.Rows[i][coluna]);
			}
			return string.Join("|", valores);
		}

		[Fact]
		public void FaturamentoGeralSinteticoEAnalitico()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleRelatorioNotasFiscais controle = new ControleRelatorioNotasFiscais(ambiente.Tpb);
				// Alfa gets note 100 (1100) and Gama note 103 (200). Beta gets only note 102
				// (300): cancelled note 101's 500 is not added, while 102 with Cancelada NULL
				// counts. Note 200 of company 02 (700) is not in any total.
				DataTable porCliente = controle.MontarRelatorioGeralFaturamento(1, 0, 0, 0, 0, 0, Nenhuma, Nenhuma, "S", false, "S", "", "CL").Tables["Result"];
				Assert.Equal("Alfa|Beta|Gama", Coluna(porCliente, "Descricao"));
				Assert.Equal("1100,00|300,00|200,00", Coluna(porCliente, "ValorNota"));
				// The first state row is São Paulo with 300, which is note 102 alone.
				DataTable porUF = controle.MontarRelatorioGeralFaturamento(0, 0, 2, 0, 0, 0, Marco1, Marco31, "S", false, "", "", "UF").Tables["Result"];
				Assert.Equal("São Paulo:300,00", porUF.Rows[0]["Descricao"] + ":" + porUF.Rows[0]["ValorNota"]);
				// The only note these arguments return is 101, the one marked cancelled.
				Assert.Equal("101", Coluna(controle.MontarRelatorioGeralFaturamento(0, 2, 0, 0, 0, 1, Nenhuma, Nenhuma, "A", true, "", "SI", "").Tables["Result"], "NumNFS"));

				// The fourth argument 2 matches group 01.01. Only M1 items are kept (600 on note
				// 100, 300 on note 102), Lingote items are dropped, and note 100's service Corte
				// still appears. Note 103 has only Lingote, so it disappears from Result.
				DataSet analitico = controle.MontarRelatorioGeralFaturamento(1, 0, 0, 2, 0, 0, Nenhuma, Nenhuma, "A", false, "S", "CI", "");
				Assert.Equal("100|102", Coluna(analitico.Tables["Result"], "NumNFS"));
				Assert.Equal("Barra fina|Barra fina|Corte", Coluna(analitico.Tables["Itens"], "Produto"));
				Assert.Equal("600,00|300,00|100,00", Coluna(analitico.Tables["Itens"], "ValorTotal"));
			}
		}

		[Fact]
		public void FaturamentoPorGrupoFechaCadaGrupoComSeuTotal()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleRelatorioNotasFiscais controle = new ControleRelatorioNotasFiscais(ambiente.Tpb);
				// Aços finos totals 900 = 600 (note 100) + 300 (note 102), with ICMS 108 + 54 =
				// 162. Ferros totals 600 = 400 (note 100) + 200 (note 103), with ICMS 72 + 0 = 72.
				// Cancelled note 101's Lingote 500 is excluded.
				DataTable porGrupo = controle.MontarRelatorioGeralFaturamento(1, 0, 0, 0, 0, 0, Nenhuma, Nenhuma, "S", false, "S", "", "GM").Tables["Result"];
				Assert.Equal("Aços finos|Ferros", Coluna(porGrupo, "Descricao"));
				Assert.Equal("900,00|600,00", Coluna(porGrupo, "ValorNota"));
				Assert.Equal("162,00|72,00", Coluna(porGrupo, "ValorICMS"));
				// There are two rows per material, matching the two uncancelled items each
				// material has on notes 100, 102 and 103.
				DataTable porMaterial = controle.MontarRelatorioGeralFaturamento(1, 0, 0, 0, 0, 0, Nenhuma, Nenhuma, "S", false, "S", "", "MA").Tables["Result"];
				Assert.Equal("Barra fina|Barra fina|Lingote|Lingote", Coluna(porMaterial, "Descricao"));
			}
		}

		[Fact]
		public void FaturamentoJuntaCadaEstadoEListaCadaNotaUmaVez()
		{
			// Gama moves to MG, after Beta (SP); note 100 gets a second item of Barra fina (group
			// 01.01, a subgroup of 01) with a fractional quantity.
			using (Ambiente ambiente = new Ambiente(Dados + @"
				UPDATE Endereco SET EstadoEndereco = 1 WHERE AutoId = 3;
				INSERT INTO ItemNFSProduto (NFSItem, MaterialItem, UnidadeItem, DescricaoMaterial, Quantidade, ValorTotal) VALUES (1, 1, 1, 'Barra fina', 2.5, 100);"))
			{
				ControleRelatorioNotasFiscais controle = new ControleRelatorioNotasFiscais(ambiente.Tpb);
				// Clients are ordered Alfa (MG), Beta (SP), Gama (now MG), yet Minas Gerais
				// appears once: 1300 = note 100's 1100 + note 103's 200. The extra item does not
				// change note 100's 1100, so ValorNota follows the note total rather than the item
				// sum.
				DataTable porUF = controle.MontarRelatorioGeralFaturamento(1, 0, 0, 0, 0, 0, Nenhuma, Nenhuma, "S", false, "", "", "UF").Tables["Result"];
				Assert.Equal("Minas Gerais|São Paulo", Coluna(porUF, "Descricao"));
				Assert.Equal("1300,00|300,00", Coluna(porUF, "ValorNota"));

				// Group 01 (AutoId 1) also takes items of its subgroup 01.01. Note 100 is listed
				// once even though it now has two Barra fina items. Quantities are 10 and 2.5 from
				// note 100, 3 from note 102 and 1 for the service; the new 2.5 item follows note
				// 102's item.
				DataSet analitico = controle.MontarRelatorioGeralFaturamento(1, 0, 0, 1, 0, 0, Nenhuma, Nenhuma, "A", false, "S", "CI", "");
				Assert.Equal("100|102", Coluna(analitico.Tables["Result"], "NumNFS"));
				Assert.Equal("10,00|3,00|2,50|1,00", Coluna(analitico.Tables["Itens"], "Quantidade"));
			}
		}

		[Fact]
		public void VisualizacaoDaNotaDeSaida()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleRelatorioNotasFiscais controle = new ControleRelatorioNotasFiscais(ambiente.Tpb);
				// Alfa's CNPJ 22333444000155 is shown as 22.333.444/0001-55. The agent appears by
				// its person name, Carlos Agente, not its description. Payment means 1 resolves to
				// the Duplicata document type, and series 5 resolves to A.
				DataSet nota = controle.MontarVisualizacaoNFS(1);
				DataRow linha = nota.Tables["Result"].Rows[0];
				Assert.Equal("Alfa|22.333.444/0001-55|Rua A, 10|Carlos Agente|Duplicata", linha["Destinatario"] + "|" + linha["CNPDestinatario"] + "|"
					+ linha["EnderecoDestinatario"] + "|" + linha["AgenteComercial"] + "|" + linha["MeioPagamento"]);
				Assert.Equal("A", linha["Serie"]);
				// Items are numbered 1 to 3 across products and then the service. Products show
				// the material abbreviation, and the service shows its description.
				Assert.Equal("1|2|3", Coluna(nota.Tables["Detalhes"], "NumItem"));
				Assert.Equal("BARRA|LING|Corte", Coluna(nota.Tables["Detalhes"], "Descricao"));
				// An unknown note id gives null, not an empty DataSet.
				Assert.Null(controle.MontarVisualizacaoNFS(99));
			}
		}

		[Fact]
		public void ComissaoDoAgentePorEmissao()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleRelatorioNotasFiscais controle = new ControleRelatorioNotasFiscais(ambiente.Tpb);
				// Only note 100 qualifies, because 101 is cancelled and 102 has no agent. The net
				// total is 1100 − 180 ICMS − 50 IPI − 20 freight = 850. The commission is 850 ×
				// 0.05 = 42.5. The amount to receive is 42.5 − 42.5 × 0.015 = 41.8625.
				DataSet comissao = controle.AgenteComercial(Marco1, Marco31, 0, new TelosArrayList(), 0.015m, "V");
				Assert.Equal("100", Coluna(comissao.Tables["Result"], "NumeroNFS"));
				DataRow totais = comissao.Tables["Totais"].Rows[0];
				Assert.Equal(850m, Convert.ToDecimal(totais["TotalLiquido"]));
				Assert.Equal(42.5m, Convert.ToDecimal(totais["Comissao"]));
				Assert.Equal(41.8625m, Convert.ToDecimal(totais["LiquidoAReceber"]));
				Assert.Equal("Carlos", Coluna(comissao.Tables["Cabecalho"], "AgenteComercial"));
				Assert.Equal(1, comissao.Tables["Logotipo"].Rows.Count);

				TelosArrayList semComissao = new TelosArrayList();
				semComissao.Add(2);
				// Agent 2 has commission type SC and a 0 percentage, so a list holding only that
				// agent raises the message checked below.
				Exception erro = Assert.Throws<Exception>(delegate { controle.AgenteComercial(Marco1, Marco31, 0, semComissao, 0.015m, "V"); });
				Assert.Equal("Nenhum agente comercial com direito a comissão.", erro.Message);
			}
		}

		[Fact]
		public void ComissaoDoAgentePorRecebimentoEPorQuitacao()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleRelatorioNotasFiscais controle = new ControleRelatorioNotasFiscais(ambiente.Tpb);
				// With commission on receipt, only receivable 100-1's March 10 receipt of 550
				// counts. ICMS 90 and IPI 25 are half of note 100's 180 and 50, while freight
				// stays at 20. The commission is (550 − 90 − 25 − 20) × 0.05 = 415 × 0.05 = 20.75.
				ambiente.Executar("UPDATE AgenteComercial SET ComissaoAgenteComercial = 'R' WHERE AutoId = 1");
				DataSet recebido = controle.AgenteComercial(Marco1, Marco31, 0, new TelosArrayList(), 0.015m, "R");
				DataRow linha = recebido.Tables["Result"].Rows[0];
				Assert.Equal("1:100-1:550,00:90,00:25,00:20,00", recebido.Tables["Result"].Rows.Count + ":" + linha["NumeroNFS"] + ":" + linha["ValorTotalNFS"] + ":" + linha["ICMS"] + ":" + linha["IPI"] + ":" + linha["Fretes"]);
				DataRow totais = recebido.Tables["Totais"].Rows[0];
				Assert.Equal(25m, Convert.ToDecimal(totais["TotalIPI"]));
				Assert.Equal(20.75m, Convert.ToDecimal(totais["Comissao"]));

				// Fully paid, with the limits table: 0.04 × (600 − 150) + 0.04 × (400 − 100).
				ambiente.Executar("UPDATE AgenteComercial SET ComissaoAgenteComercial = 'B' WHERE AutoId = 1; UPDATE ConfiguracaoVendas SET UsarTabelaPrecoOrcamento = 1, CategoriaClienteAtacadista = 1");
				DataSet quitado = controle.AgenteComercial(Marco1, Marco31, 0, new TelosArrayList(), 0.015m, "B");
				Assert.Equal("100", Coluna(quitado.Tables["Result"], "NumeroNFS"));
				Assert.Equal(30m, Convert.ToDecimal(quitado.Tables["Totais"].Rows[0]["Comissao"]));
			}
		}

		[Fact]
		public void FaturamentoPorMercado()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleRelatorioNotasFiscais controle = new ControleRelatorioNotasFiscais(ambiente.Tpb);
				string aviso;
				// There is one row per product item of notes 100, 102 and 103. The value is item
				// total plus item IPI: 600 + 30 = 630, 400 + 20 = 420, 300 + 10 = 310 and 200 + 0
				// = 200. The client falls back from corporate name to person name when the former
				// is empty (Beta) or NULL (Gama).
				DataTable todos = controle.ObterDadosFaturamentoSaidaPorMercado(Nenhuma, Nenhuma, null, null, null, null, "", out aviso, 0).Tables["Result"];
				Assert.Equal("100|100|102|103", Coluna(todos, "NumeroNF"));
				Assert.Equal("Alfa Ltda|Alfa Ltda|Beta|Gama", Coluna(todos, "Cliente"));
				Assert.Equal("630,00|420,00|310,00|200,00", Coluna(todos, "ValorTotalNFS"));
				Assert.Equal("Minas Gerais|Minas Gerais|São Paulo|", Coluna(todos, "UF"));
				// With no market filter, the notice text starts with Atenção!; with E below, it is
				// empty.
				Assert.StartsWith("Atenção!", aviso);
				DataTable externo = controle.ObterDadosFaturamentoSaidaPorMercado(Nenhuma, Nenhuma, null, null, null, null, "E", out aviso, 0).Tables["Result"];
				// Only note 103 is external; its client Gama has an address in country 2 and no
				// state.
				Assert.Equal("103:Mercado Externo", externo.Rows[0]["NumeroNF"] + ":" + externo.Rows[0]["Mercado"]);
				Assert.Equal("", aviso);
			}
		}

		[Fact]
		public void AcompanhamentoDosTransportadores()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				DataTable tabela = new ControleRelatorioNotasFiscais(ambiente.Tpb).ObterDadosAcompanhamentoFornecedorServicos(Marco1, Marco31, "").Tables["Result"];
				// Note 100 names Transp X as text with no registered carrier, so its code is n/d.
				// Note 103 points to creditor 1, whose person is Carlos Agente with code 501.
				Assert.Equal("Transp X|Carlos Agente", Coluna(tabela, "Nome"));
				Assert.Equal("n/d|501", Coluna(tabela, "Codigo"));
			}
		}

		[Fact]
		public void DocumentosInterRelacionados()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleRelatorioNotasFiscais controle = new ControleRelatorioNotasFiscais(ambiente.Tpb);
				DataSet notas = controle.ConsultarDocumentosInterRelacionados(0, Marco1, Marco31, "N", 0);
				// The four rows are notes 100 to 103, with receivable numbers for 100 and 102 and
				// empty slots for 101 and 103, which have none.
				Assert.Equal("100-1||102-1|", Coluna(notas.Tables["Result"], "NumRelacionamento"));
				// The company name comes from the person's Nome, not from RazaoSocial.
				Assert.Equal("Siderúrgica", notas.Tables["Empresa"].Rows[0]["NomeEmpresa"]);
				// Filter value 2 matches document type 2 (Fatura), which only 102-1 uses; below,
				// number 100 finds 100-1 without any dates.
				Assert.Equal("102-1", Coluna(controle.ConsultarDocumentosInterRelacionados(0, Marco1, Marco31, "F", 2).Tables["Result"], "NumDocumento"));
				Assert.Equal("100-1", Coluna(controle.ConsultarDocumentosInterRelacionados(100, Nenhuma, Nenhuma, "D", 0).Tables["Result"], "NumDocumento"));
				// No note is dated March 31, so an empty period raises an exception instead of
				// returning empty tables.
				Exception erro = Assert.Throws<Exception>(delegate { controle.ConsultarDocumentosInterRelacionados(0, Marco31, Marco31, "N", 0); });
				Assert.Equal("Nenhum dado encontrado neste período.", erro.Message);
			}
		}

		[Fact]
		public void ImpressaoDaNotaDeEntrada()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				// Note 500's supplier is creditor 2, so the recipient is person 6, Delta Carvão.
				// Its CPF 98765432100 is shown as 987.654.321-00 and its phone as (31) 3333-4444.
				// The CFOP is shown as code and description.
				DataSet nota = new ControleRelatorioNotasFiscais(ambiente.Tpb).MontarNFE(1);
				DataRow linha = nota.Tables["Result"].Rows[0];
				Assert.Equal("Delta Carvão|987.654.321-00|(31) 3333-4444|1101 Compra", linha["Destinatario"] + "|" + linha["CNPDestinatario"] + "|"
					+ linha["TelefonesDestinatario"] + "|" + linha["CFOP"]);
				Assert.Equal("P|S", Coluna(nota.Tables["Detalhes"], "TipoItem"));
				// The rate 0.015 is shown multiplied by 100 with three decimals.
				Assert.Equal("1,500", nota.Tables["Impostos"].Rows[0]["Percentual"]);
				Assert.Equal("401:10", nota.Tables["Apuracao"].Rows[0]["ContaApuracao"] + ":" + nota.Tables["Apuracao"].Rows[0]["CentroResultado"]);
				// The credit account 2101 comes before the debit account 1101.
				Assert.Equal("2101|1101", Coluna(nota.Tables["Contabilidade"], "Codigo"));
				Assert.Equal("500:Pendente:2100,00", nota.Tables["Compromissos"].Rows[0]["Documento"] + ":" + nota.Tables["Compromissos"].Rows[0]["SituacaoCompromisso"]
					+ ":" + nota.Tables["Compromissos"].Rows[0]["TotalCompromisso"]);
			}
		}

		[Fact]
		public void ImpostosRetidosNoPeriodo()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleRelatorioNotasFiscais controle = new ControleRelatorioNotasFiscais(ambiente.Tpb);
				// Notes 100 and 103 of March carry ImpostoNFS rows. Rate 0.04625 is shown with two
				// decimals as 4,62. The total is 16.5 + 13.88 = 30.38, compared as a boxed
				// decimal, so the Total column must hold decimal values.
				DataSet impostos = controle.GerarDadosRelImpostosRetidos(0, 1, 0, Marco1, Marco31, "N");
				Assert.Equal("100|103", Coluna(impostos.Tables["Result"], "NumeroDoc"));
				Assert.Equal("1,50|4,62", Coluna(impostos.Tables["Impostos"], "PercentualBaseCalculo"));
				Assert.Equal(30.38m, impostos.Tables["TotalImposto"].Rows[0]["Total"]);
				// From March 5, note 100 (March 1) drops out and note 200 of company 02 (March 15)
				// appears alongside 103.
				Assert.Equal("103|200", Coluna(controle.GerarDadosRelImpostosRetidos(0, 0, 0, new DateTime(2024, 3, 5), Marco31, "S").Tables["Result"], "NumeroDoc"));
				// No note is dated March 31, so the Impostos table is empty and Coluna returns an
				// empty string.
				Assert.Equal("", Coluna(controle.GerarDadosRelImpostosRetidos(0, 0, 0, Marco31, Marco31, "S").Tables["Impostos"], "idNotaFiscal"));
			}
		}

		[Fact]
		public void TicketDosPedidosDaNota()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				DataTable ticket = new ControleRelatorioNotasFiscais(ambiente.Tpb).GerarImpressaoTicket(1, "L-7", "José", "obs").Tables["Result"];
				// Both lines come from order 7, which is linked to note 100, one per order item.
				Assert.Equal("Produto: Barra fina|Produto: Lingote", Coluna(ticket, "Produto"));
				// The tare is note 100's gross weight minus net weight: 30000 − 18000 = 12000.
				Assert.Equal("12000,00|12000,00", Coluna(ticket, "TaraVeic"));
				Assert.Equal("Placa Veiculo: ABC1234-MG", ticket.Rows[0]["PlacaVeiculo"]);
				// Variant 1 on the M1 item gives C 0.01–0.02 and Si 0.1–0.3, shown as percentages
				// with each line ending in a newline. The Lingote item has no variant, so its
				// range is empty.
				Assert.Equal("C - Min. 1,00% / Max. 2,00%\nSi - Min. 10,00% / Max. 30,00%\n|", Coluna(ticket, "Faixa"));
			}
		}

		[Fact]
		public void ConferenciaDasNotasDeEntrada()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleRelatorioNotasFiscais controle = new ControleRelatorioNotasFiscais(ambiente.Tpb);
				DataSet conferencia = controle.ListagemConferenciaNotasFiscais(Nenhuma, Nenhuma, Nenhuma, Nenhuma, Nenhuma, Nenhuma, 0, null, null, "", false, "", 0, "LNF", 0);
				// Incoming note 2 has status C and is left out. Notes 1 and 3 show totals of 2100
				// and 400.
				Assert.Equal("1|3", Coluna(conferencia.Tables["Result"], "IdNota"));
				Assert.Equal("2100,00|400,00", Coluna(conferencia.Tables["Result"], "ValorContabil"));
				// The items are note 500's product and service followed by note 502's Lingote.
				Assert.Equal("Barra fina|Frete interno|Lingote", Coluna(conferencia.Tables["Itens"], "DescricaoMaterial"));
				Assert.Equal("31,50", Coluna(conferencia.Tables["ImpostosRetidos"], "IRValor"));
				Assert.Equal("2101 - Fornecedores|1101 - Estoque", Coluna(conferencia.Tables["ContaContabil"], "ContaContabil"));
				Assert.Equal("2100,00", Coluna(conferencia.Tables["Compromissos"], "CompromissoValor"));
				DataSet semItens = controle.ListagemConferenciaNotasFiscais(Nenhuma, Nenhuma, Nenhuma, Nenhuma, Nenhuma, Nenhuma, 0, null, null, "", true, "", 0, "RNF", 0);
				// The order 3 then 1 matches the receipt dates (March 2 before March 4), which is
				// the reverse of the emission dates.
				Assert.Equal("3|1", Coluna(semItens.Tables["Result"], "IdNota"));
				Assert.Equal(0, semItens.Tables["Itens"].Rows.Count);

				TelosArrayList almoxarifados = new TelosArrayList();
				almoxarifados.Add(1);
				TelosArrayList tipos = new TelosArrayList();
				tipos.Add(2);
				DataTable carvao = controle.ListagemConferenciaNotasFiscais(Marco1, Marco31, Nenhuma, Nenhuma, Nenhuma, Marco31, 2, almoxarifados, tipos, "", false, "C", 1, "ENF", 1).Tables["Result"];
				// Only note 500 survives these filters, and its volume of 20 equals the quantity
				// of its single product item.
				Assert.Equal("1:20,00", carvao.Rows[0]["IdNota"] + ":" + carvao.Rows[0]["Volume"]);
				Assert.Equal(1, carvao.Rows.Count);
			}
		}

		[Fact]
		public void ConferenciaDasNotasDeSaidaAgrupada()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleRelatorioNotasFiscais controle = new ControleRelatorioNotasFiscais(ambiente.Tpb);
				DataTable todas = controle.ObterDadosListagemConferenciaNFS(Marco1, Marco31, 0, "", null).Tables["Result"];
				Assert.Equal("100|101|102|103", Coluna(todas, "NumeroNF"));
				// All four March notes appear, including cancelled 101. The ICMS base is the sum
				// of item bases, so note 100 gives 600 + 400 = 1000. Note 103's item base is 0.
				Assert.Equal("1000,00|500,00|300,00|0,00", Coluna(todas, "BaseCalcICMS"));
				Assert.Equal("1100,00|500,00|300,00|200,00", Coluna(todas, "ValorContabil"));
				Assert.Equal("Alfa|Beta|Beta|Gama", Coluna(todas, "Cliente"));
				TelosArrayList tipos = new TelosArrayList();
				tipos.Add(1);
				// With these filters only cancelled note 101 remains.
				Assert.Equal("101", Coluna(controle.ObterDadosListagemConferenciaNFS(Nenhuma, Nenhuma, 2, "C", tipos).Tables["Result"], "NumeroNF"));
			}
		}

		[Fact]
		public void ListagemDasNotasDeCarvaoComTickets()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				DataTable tabela = new ControleRelatorioNotasFiscais(ambiente.Tpb).ObterListagemNotasFiscais(Nenhuma, Nenhuma, 2, 0, "F", 0).Tables["Result"];
				DataRow linha = tabela.Rows[0];
				Assert.Equal(1, tabela.Rows.Count);
				// Ticket 77 belongs to note 500. The note volume 58 comes from the fiscal replica
				// and the ticket volume 60 from the ticket. The weight in tonnes is 25500 / 1000 =
				// 25.5. Ordenacao joins the supplier name with the number zero-padded to ten
				// digits.
				Assert.Equal("500|77|Delta Carvão|58,00|60,00|100,00|25,50|2100,00|Delta Carvão0000000500", linha["NumeroNota"] + "|" + linha["NumeroTicket"] + "|" + linha["FornecedorTicket"] + "|"
					+ linha["VolumeNota"] + "|" + linha["VolumeTicket"] + "|" + linha["Preco"] + "|" + linha["PesoTonelada"] + "|" + linha["ValorContabil"] + "|" + linha["Ordenacao"]);
			}
		}

		[Fact]
		public void EntradaDeCarvaoPorEstado()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleRelatorioNotasFiscais controle = new ControleRelatorioNotasFiscais(ambiente.Tpb);
				DataRow linha = controle.ObterDadosControleEntradaCarvao(Marco1, Marco31, 2).Tables["Result"].Rows[0];
				// Delta Carvão's address is in SP. The other value is 2100 total − 1500 ICMS base
				// = 600. TipoPessoa F comes from person 6.
				Assert.Equal("18,00|Delta Carvão|SP|500|270,00|1500,00|2100,00|600,00|F", linha["Aliquota"] + "|" + linha["Emitente"] + "|" + linha["Estado"] + "|" + linha["Numero"] + "|"
					+ linha["Imposto"] + "|" + linha["ValorBase"] + "|" + linha["ValorContabil"] + "|" + linha["Outras"] + "|" + linha["TipoPessoa"]);
				// With 1 in place of 2, March returns no charcoal entry rows.
				Assert.Equal(0, controle.ObterDadosControleEntradaCarvao(Marco1, Marco31, 1).Tables["Result"].Rows.Count);
			}
		}
	}
}
