/*
 * Runs entry-invoice operations of the invoice controller against a fresh database seeded from the
 * Dados script, then reads rows back with SQL. Each fact creates an Ambiente, hands its Tpb to a
 * new controller and makes one or more calls: processing, unprocessing, deletion, complements,
 * lookups, combo pruning, parameters and model duplication. Several facts change rows through
 * Executar between calls, first to steer a call into a refusal and then into the accepted path.
 * Results are compared as slash- or bar-joined strings, so one assertion checks several columns at
 * once. Each Ambiente is disposed when its using block ends.
 */
using System;
using System.Data;
using PelsaZa.SGE.Entidade;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Telos.Collections;
using Xunit;

namespace NotasFiscais.Testes
{
	public class ControleNotaFiscalEntradaTests
	{
		// NFE 1 (supplier 1, charcoal origin): material 1 into storeroom 1 (which holds 10 at 10.00)
		// at cost 300 against order item 1 (6 pending), material 2 into storeroom 2 at its value
		// 200, a service against order service item 1, a withheld tax of 15. NFE 2 is its
		// complement (supplier 2), NFE 3 a charcoal invoice of supplier 2 (ticket replica).
		private const string Dados = @"
			INSERT INTO Empresa (AutoId, Codigo) VALUES (1, '01'), (2, '02');
			INSERT INTO ConfiguracaoNotasFiscais (AutoId, EmpresaConfiguracao, CopiarObsCP) VALUES (1, 1, 'S'), (2, 2, 'S');
			INSERT INTO Responsavel (AutoId, Codigo) VALUES (1, 'ADMIN');
			INSERT INTO TipoOperacaoNF (AutoId, AlteraEstoque, ContasPagar, TipoDocCP) VALUES (1, 'S', 'S', 1);
			INSERT INTO Endereco (AutoId, Logradouro) VALUES (1, 'Rua A'), (2, 'Fazenda B'), (3, 'Rua C');
			INSERT INTO Pessoa (AutoId, Tipo, Nome, InscrEstadual, EnderecoPessoa) VALUES (1, 'J', 'Beta Ltda', 'IE-BETA', 1), (2, 'F', 'Alfa Silva', 'IE-ALFA', 3);
			INSERT INTO CategoriaCredor (AutoId, Descricao) VALUES (1, 'Fornecedores'), (2, 'Carvoeiros');
			INSERT INTO Credor (AutoId, PessoaCredor, CategoriaCredor, Codigo, NaturezaPadrao, TelosRgDt) VALUES
				(1, 1, 1, 10, 'FO', '2024-01-10 00:00:00'), (2, 2, 2, 20, 'FO', '2024-02-10 00:00:00');
			INSERT INTO InscricaoProdutorRural (FornecedorCarvao, EnderecoOrigem, NumeroInscricao) VALUES (2, NULL, 'IPR-SEM'), (2, 2, 'IPR-FAZ');
			INSERT INTO CondicaoPagamento (AutoId) VALUES (1);
			INSERT INTO ParcelaCondicaoPagamento (CondicaoPgto, NumeroDias, Percentual) VALUES (1, 30, 0.5), (1, 60, 0.5);
			INSERT INTO OrdemCompra (AutoId, CondicaoPagamentoOrdem, DataEntrega) VALUES (1, 1, '2024-03-01 00:00:00');
			INSERT INTO ItemOrdemCompra (AutoId, OrdemCompra, QuantidadePendente, QuantidadeRecebida, ValorUnitario) VALUES (1, 1, 6, 0, 20), (2, 1, 5, 0, 10);
			INSERT INTO ItemServicoOrdemCompra (AutoId, OrdemCompra, QuantidadePendente, QuantidadeRecebida, ValorUnitario) VALUES (1, 1, 2, 0, 15);
			INSERT INTO Almoxarifado (AutoId) VALUES (1), (2);
			INSERT INTO Material (AutoId, Codigo) VALUES (1, 'M1'), (2, 'M2'), (3, 'M3');
			INSERT INTO SaldoEstoque (MaterialSaldo, AlmoxarifadoSaldo, Quantidade, ValorTotal, CustoMedio) VALUES (1, 1, 10, 100, 10);
			INSERT INTO ClassificacaoFiscal (AutoId, Codigo, CodigoFiscal, Descricao) VALUES (1, 'A', '2601', 'Minério'), (2, 'B', '4402', 'Carvão');
			INSERT INTO NotaFiscalEntrada (AutoId, Fornecedor, EmpresaNota, TipoOperacaoNota, CondicaoPagamentoNota, EnderecoFornecedor, Numero, Serie, StatusNota,
				SistemaOrigem, DataEmissao, DataRecebimento, ValorTotal, TotalImpostosRetidos, Observacao, Despesas, Desconto, ValorFrete, SomarFreteNota) VALUES
				(1, 1, 1, 1, 1, NULL, 123, '1', 'L', 'CV', '2024-03-04 00:00:00', '2024-03-05 00:00:00', 415, 15, 'Entrega parcial', 10, 5, 7, 1),
				(2, 2, 1, 1, 1, 3, 124, '2', 'L', 'NF', '2024-04-01 00:00:00', '2024-04-02 00:00:00', 40, 0, '', 0, 0, 0, 0),
				(3, 2, 1, 1, 1, NULL, 300, '1', 'L', 'NF', '2024-05-01 00:00:00', '2024-05-01 00:00:00', 75, 0, '', 0, 0, 0, 0);
			INSERT INTO ItemNFEProduto (AutoId, NFEItem, MaterialItem, AlmoxarifadoItem, ItemOrdemCompraNota, ClassificacaoFiscalItem, Quantidade, ValorUnitario, ValorTotal, CustoTotal) VALUES
				(1, 1, 1, 1, 1, 1, 10, 20, 200, 300), (2, 1, 2, 2, NULL, 2, 4, 50, 200, 0), (3, 2, 1, 2, NULL, 2, 0, 40, 40, 0);
			INSERT INTO ItemNFEServico (AutoId, NFSItem, ItemOrdemCompraNota, Quantidade, ValorTotal) VALUES (1, 1, 1, 1, 30);
			INSERT INTO ImpostoNFE (NFEOrigem, ImpostoNota, Percentual, Valor) VALUES (1, 1, 0.015, 15);
			INSERT INTO CreditoDebitoComplementarNFE (NotaFiscalEntrada, TipoCreditoDebito, Valor) VALUES (1, 'C', 4), (1, 'D', 3), (1, 'D', 1);
			INSERT INTO ReplicaDadosFiscaisTicket (NFEntrada) VALUES (3);
			INSERT INTO ModeloImpressaoNF (AutoId, Codigo, TamanhoFonte, TipoNota) VALUES (1, 'MOD1', 9, 'S');
			INSERT INTO PosicaoCampoNotaFiscal (ModeloImpressaoCampo, Campo, LI, LF, CI, CF) VALUES (1, 'Numero', 1, 1, 60, 70), (1, 'Data', -1, 2, 10, 0);
			INSERT INTO SerieNotaFiscal (AutoId, ConfiguracaoNotaFiscal, EntradaSaida, ModeloImpressao) VALUES (1, 1, 'S', 1), (2, 1, 'E', NULL), (3, 2, 'S', NULL), (4, 1, 'F', NULL);
			INSERT INTO NotaFiscalSaida (AutoId, Serie, Cancelada, ClienteNota) VALUES (1, 1, 0, 5);
			INSERT INTO ItemNFSProduto (NFSItem, ClassificacaoFiscalItem) VALUES (1, 2), (1, 2);
			INSERT INTO PedidoNotaFiscalSaida (AutoId, NFS) VALUES (7, 1);";

		/// <summary>
		/// Reads the material's SaldoEstoque row as one quantity/total/average string; for material
		/// 1 the seed gives "10/100/10".
		/// </summary>
		private static string Saldo(Ambiente ambiente, int material)
		{
			return Convert.ToString(ambiente.Valor("SELECT Quantidade || '/' || ValorTotal || '/' || CustoMedio FROM SaldoEstoque WHERE MaterialSaldo = @p0", material));
		}

		/// <summary>
		/// Returns the first column of the query as text, so callers build a whole row with ||
		/// concatenation.
		/// </summary>
		private static string Linha(Ambiente ambiente, string sql)
		{
			return Convert.ToString(ambiente.Valor(sql));
		}

		[Fact]
		public void ProcessarNotaFiscalEntradaMovimentaEstoqueGeraOPagarEAbateAOrdem()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				// Processing invoice 1 moves stock, creates the payable with its tax and history,
				// draws down the purchase order and forecasts what the order still holds.
				controle.ProcessarNotaFiscalEntrada(controle.ObterNFE(1));

				// Material 1 held 10 worth 100; adding 10 at the item's cost of 300 gives 20 worth
				// 400, for an average of 20.
				Assert.Equal("20/400/20", Saldo(ambiente, 1));
				// Material 2's item has a zero CustoTotal, so its entry is valued at the item's
				// ValorTotal of 200: 4 units at an average of 50.
				Assert.Equal("4/200/50", Saldo(ambiente, 2));
				// The two product items get one stock relation each.
				Assert.Equal(2L, ambiente.Valor("SELECT COUNT(*) FROM RelacaoItemEstoqueItemNFE"));
				// The payable's gross 430 exceeds the invoice total 415 by exactly the 15 withheld
				// tax, and the invoice's Observacao is carried into ObsComplementar.
				Assert.Equal("430/415/Entrega parcial/0", Linha(ambiente, "SELECT ValorDocumento || '/' || Total || '/' || ObsComplementar || '/' || Cancelado FROM Documento"));
				// The withheld tax becomes one ImpostoRecebido row on document 1.
				Assert.Equal("1/15", Linha(ambiente, "SELECT DocumentoRecebido || '/' || Valor FROM ImpostoRecebido"));
				Assert.Equal(1L, ambiente.Valor("SELECT COUNT(*) FROM DocumentoPagarNFE WHERE DocPagar = 1 AND NFEOrigem = 1"));
				Assert.Equal("Documento gerado automaticamente a partir do lançamento da NFE 123 do Fornecedor Beta Ltda",
					ambiente.Valor("SELECT DescricaoHistorico FROM HistoricoDocumento WHERE DocumentoHistorico = 1"));
				// The order gives only its 6 pending; the item records what it took.
				Assert.Equal("0/6/6", Linha(ambiente, "SELECT o.QuantidadePendente || '/' || o.QuantidadeRecebida || '/' || i.QtdPendenteItemOrdemCompra FROM ItemOrdemCompra o, ItemNFEProduto i WHERE o.AutoId = 1 AND i.AutoId = 1"));
				// The service item had 2 pending and the invoice takes 1, which leaves 1 pending
				// and 1 received, and the invoice item records the 1.
				Assert.Equal("1/1/1", Linha(ambiente, "SELECT o.QuantidadePendente || '/' || o.QuantidadeRecebida || '/' || i.QtdPendenteItemOrdemCompra FROM ItemServicoOrdemCompra o, ItemNFEServico i"));
				// What is still pending (5 x 10 + 1 x 15) is forecast in the condition's two instalments.
				Assert.Equal("2024-03-31 00:00:00 32.5|2024-04-30 00:00:00 32.5",
					ambiente.Valor("SELECT GROUP_CONCAT(DataPrevisao || ' ' || Valor, '|') FROM (SELECT * FROM PrevisaoPagamento ORDER BY Parcela)"));
				// Processing moves the status from L to P, and the forecast above is 5 × 10 + 1 ×
				// 15 = 65 split 50/50, dated 30 and 60 days after the order's DataEntrega.
				Assert.Equal("P", ambiente.Valor("SELECT StatusNota FROM NotaFiscalEntrada WHERE AutoId = 1"));

				// A second run on an already processed invoice is refused with this exact message.
				Exception erro = Assert.ThrowsAny<Exception>(() => controle.ProcessarNotaFiscalEntrada(controle.ObterNFE(1)));
				Assert.Equal("A nota fiscal de entrada já foi processada.", erro.Message);
				// A new entity that was never saved is refused with a message of its own.
				erro = Assert.ThrowsAny<Exception>(() => controle.ProcessarNotaFiscalEntrada(new NotaFiscalEntrada(ambiente.Tpb)));
				Assert.Equal("A nota fiscal de entrada ainda não foi gravada.", erro.Message);
			}
		}

		[Fact]
		public void InterfaceComApuracaoBloqueiaPelaDataECopiaOsPreLancamentos()
		{
			// The active AR→FE interface, a block date for company 1 and one apuração pre-entry
			// make payable generation check the date and copy the pre-entries.
			using (Ambiente ambiente = new Ambiente(Dados + @"
				INSERT INTO InterfaceModulo (ModuloOrigem, ModuloDestino, Ativa) VALUES ('AR', 'FE', 1);
				INSERT INTO InformacaoImportacao (EmpresaInformacao, DataBloqueio) VALUES (1, '2024-03-04 00:00:00');
				INSERT INTO PreLancNFEApuracao (DocumentoApuracao, FiltroEmpresa, Historico, Valor, ContaApuracao, CentroApuracao) VALUES (1, '01', 'Compra', 415, 3, 4);"))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				// Issued on the block date: refused.
				Exception erro = Assert.ThrowsAny<Exception>(() => controle.GerarDocumentoPagarNFE(controle.ObterNFE(1)));
				// The block date equals the emission date and the call is still refused, and
				// nothing is copied.
				Assert.StartsWith("Data de emissão do documento é menor que a data de bloqueio", erro.Message);
				Assert.Equal(0L, ambiente.Valor("SELECT COUNT(*) FROM PreLancCPApuracao"));

				// Moving the block one day earlier lets the same call through.
				ambiente.Executar("UPDATE InformacaoImportacao SET DataBloqueio = '2024-03-03 00:00:00'");
				controle.GerarDocumentoPagarNFE(controle.ObterNFE(1));
				// The copied row keeps account 3, centre 4, company filter '01', value 415 and the
				// history, and it points at document 2.
				Assert.Equal("2/3/4/01/415/Compra", Linha(ambiente, "SELECT DocumentoApuracao || '/' || ContaApuracao || '/' || CentroApuracao || '/' || FiltroEmpresa || '/' || Valor || '/' || Historico FROM PreLancCPApuracao"));
			}
		}

		[Fact]
		public void DesprocessarRecusaCompromissoNaoPendenteEDevolveAOrdem()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				controle.ProcessarNotaFiscalEntrada(controle.ObterNFE(1));
				// Document 1 now has one pending ('PD') commitment and one paid ('PG') commitment.
				ambiente.Executar("INSERT INTO Compromisso (DocumentoCompromisso, SituacaoCompromissoCompromisso) VALUES (1, 'PD'), (1, 'PG')");

				Exception erro = Assert.ThrowsAny<Exception>(() => controle.DesprocessarNotaFiscalEntrada(1));
				// Refusals come wrapped in the 'Erro ao processar a nota fiscal: ' prefix.
				Assert.Equal("Erro ao processar a nota fiscal: A nota fiscal não pode ser desprocessada: há compromisso do documento a pagar que não está pendente.", erro.Message);
				// The refused call leaves the status at P.
				Assert.Equal("P", ambiente.Valor("SELECT StatusNota FROM NotaFiscalEntrada WHERE AutoId = 1"));
				// An unknown invoice id gets the same prefix.
				erro = Assert.ThrowsAny<Exception>(() => controle.DesprocessarNotaFiscalEntrada(99));
				Assert.Equal("Erro ao processar a nota fiscal: Nota fiscal de entrada 99 não encontrada.", erro.Message);

				ambiente.Executar("UPDATE Compromisso SET SituacaoCompromissoCompromisso = 'PD'");
				// With every commitment pending, the call returns "OK".
				Assert.Equal("OK", controle.DesprocessarNotaFiscalEntrada(1));
				// The status goes back to L, the payable is cancelled rather than deleted, and its
				// invoice links are removed.
				Assert.Equal("L/1/0", Linha(ambiente, "SELECT n.StatusNota || '/' || d.Cancelado || '/' || (SELECT COUNT(*) FROM DocumentoPagarNFE) FROM NotaFiscalEntrada n, Documento d WHERE n.AutoId = 1"));
				// Received quantities on the order item and on the order service item return to 0.
				Assert.Equal("0/0", Linha(ambiente, "SELECT o.QuantidadeRecebida || '/' || s.QuantidadeRecebida FROM ItemOrdemCompra o, ItemServicoOrdemCompra s WHERE o.AutoId = 1"));
				// A plain unprocessing keeps the stock; processing again replaces that movement.
				Assert.Equal("20/400/20", Saldo(ambiente, 1));
				controle.ProcessarNotaFiscalEntrada(controle.ObterNFE(1));
				Assert.Equal("20/400/20", Saldo(ambiente, 1));
				// Reprocessing reverses the earlier stock document and writes a new one, so the
				// balance stays at 20/400/20 with one reversed and one live DocumentoEstoque row.
				Assert.Equal("1/0", Linha(ambiente, "SELECT GROUP_CONCAT(Estornado, '/') FROM DocumentoEstoque"));
			}
		}

		[Fact]
		public void DeletarEstornaOEstoqueLiberaOsTicketsEDesfazTudoSeOEstornoFalha()
		{
			// Ticket 501 points at invoice 1 through NFGerada, and two ticket replicas point at
			// the same invoice.
			using (Ambiente ambiente = new Ambiente(Dados + @"
				INSERT INTO Ticket (Numero, NFGerada) VALUES (501, 1);
				INSERT INTO ReplicaDadosFiscaisTicket (AutoId, NFEntrada) VALUES (11, 1), (12, 1);"))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				// Only the stock movement is generated here, with no payable.
				controle.GerarMovimentacaoNFE(controle.ObterNFE(1));

				// Material 2 was consumed: its entry cannot be reversed, and nothing is deleted.
				ambiente.Executar("UPDATE SaldoEstoque SET Quantidade = 3 WHERE MaterialSaldo = 2");
				Exception erro = Assert.ThrowsAny<Exception>(() => controle.DeletarNotaFiscalEntrada(1));
				// With 3 left of the 4 that entered, the reversal fails and the deletion is
				// aborted as a whole.
				Assert.Contains("O documento de estoque não pode ser estornado: o saldo do material M2", erro.Message);
				// The invoice, both stock relations, the ticket link and both replicas are still
				// there.
				Assert.Equal("1/2/1/2", Linha(ambiente, "SELECT (SELECT COUNT(*) FROM NotaFiscalEntrada WHERE AutoId = 1) || '/' || (SELECT COUNT(*) FROM RelacaoItemEstoqueItemNFE)"
					+ " || '/' || (SELECT NFGerada FROM Ticket) || '/' || (SELECT COUNT(*) FROM ReplicaDadosFiscaisTicket WHERE NFEntrada = 1)"));

				ambiente.Executar("UPDATE SaldoEstoque SET Quantidade = 4 WHERE MaterialSaldo = 2");
				// With the full 4 back, the deletion goes through.
				controle.DeletarNotaFiscalEntrada(1);
				Assert.Equal(0L, ambiente.Valor("SELECT COUNT(*) FROM NotaFiscalEntrada WHERE AutoId = 1"));
				// Material 1 returns to its seed balance of 10/100/10.
				Assert.Equal("10/100/10", Saldo(ambiente, 1));
				// Material 2 drops to zero quantity and zero value, while its average cost stays
				// at 50.
				Assert.Equal("0/0/50", Saldo(ambiente, 2));
				// The stock document is kept but marked as reversed, and its relations are
				// removed.
				Assert.Equal("1/0", Linha(ambiente, "SELECT Estornado || '/' || (SELECT COUNT(*) FROM RelacaoItemEstoqueItemNFE) FROM DocumentoEstoque"));
				// The ticket's NFGerada is cleared to NULL.
				Assert.Equal(DBNull.Value, ambiente.Valor("SELECT NFGerada FROM Ticket"));
				// Replica 12 is expected to stay linked to the deleted invoice, while replica 11
				// is not.
				Assert.Equal(12L, ambiente.Valor("SELECT AutoId FROM ReplicaDadosFiscaisTicket WHERE NFEntrada = 1"));
				// The product and service items of invoice 1 are gone.
				Assert.Equal(0L, ambiente.Valor("SELECT (SELECT COUNT(*) FROM ItemNFEProduto WHERE NFEItem = 1) + (SELECT COUNT(*) FROM ItemNFEServico WHERE NFSItem = 1)"));
			}
		}

		[Fact]
		public void NotaComplementarSomaValorNoAlmoxarifadoDaNotaMae()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				// The mother invoice puts material 1 into storeroom 1, giving 20/400/20.
				controle.GerarMovimentacaoNFE(controle.ObterNFE(1));
				// The complement's item names storeroom 2, but material 1 entered storeroom 1.
				controle.GerarMovimentacaoNFEComplementar(controle.ObterNFE(2), 1);
				// The complement adds value only: quantity stays at 20, value becomes 400 + 40 =
				// 440, and the average becomes 440 / 20 = 22.
				Assert.Equal("20/440/22", Saldo(ambiente, 1));
				// Complement item 3 gets a stock relation of its own.
				Assert.Equal(1L, ambiente.Valor("SELECT COUNT(*) FROM RelacaoItemEstoqueItemNFE WHERE ItemNFEOrigem = 3"));
				controle.EstornarMovimentacaoEstoque(controle.ObterNFE(2));
				// Reversing the complement's movement restores 20/400/20.
				Assert.Equal("20/400/20", Saldo(ambiente, 1));

				Exception erro = Assert.ThrowsAny<Exception>(() => controle.GerarMovimentacaoNFEComplementar(controle.ObterNFE(2), 99));
				// An unknown mother id raises the bare message 'NotaMaeNaoExiste'.
				Assert.Equal("NotaMaeNaoExiste", erro.Message);
				// A second item whose material the mother lacks refuses the whole complement.
				ambiente.Executar("INSERT INTO ItemNFEProduto (AutoId, NFEItem, MaterialItem, AlmoxarifadoItem, Quantidade, ValorTotal) VALUES (4, 2, 3, 2, 0, 10)");
				erro = Assert.ThrowsAny<Exception>(() => controle.GerarMovimentacaoNFEComplementar(controle.ObterNFE(2), 1));
				// Item 4 carries material 3, which invoice 1 lacks, so the refusal message names
				// the mother by its number, 123.
				Assert.Equal("O material M3 não consta da nota fiscal mãe 123.", erro.Message);
				// Item 3's 40 is not added either.
				Assert.Equal("20/400/20", Saldo(ambiente, 1));
			}
		}

		[Fact]
		public void ConsultasDeNotasECredoresAplicamOsFiltros()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				TelosHashTable filtros = new TelosHashTable();
				// Filters are strings keyed by name, and an empty table applies no bound at all.
				filtros["DataInicial"] = "2024-03-15";
				filtros["NumeroFinal"] = "250";
				DataTable notas = controle.ObterNotasFiscais(filtros).Tables[0];
				// Invoice 123 falls before the start date and invoice 300 lies above the end
				// number, which leaves only 124.
				Assert.Single(notas.Rows);
				// The number is read from the 'Número' column.
				Assert.Equal(124, notas.Rows[0]["Número"]);
				// Without filters, all three invoices come back.
				Assert.Equal(3, controle.ObterNotasFiscais(new TelosHashTable()).Tables[0].Rows.Count);

				DataTable credores = controle.ObterCredores(new TelosHashTable()).Tables[0];
				// Creditors come back ordered by name.
				Assert.Equal("Alfa Silva|Beta Ltda", credores.Rows[0]["Nome"] + "|" + credores.Rows[1]["Nome"]);
				filtros = new TelosHashTable();
				filtros["DataFinal"] = "2024-03-01";
				filtros["NumeroInicial"] = "15";
				filtros["Categoria"] = "2";
				credores = controle.ObterCredores(filtros).Tables[0];
				// Both creditors were registered before the end date, the start code 15 drops code
				// 10, and category 2 keeps creditor 2.
				Assert.Single(credores.Rows);
				// The category is shown by its description.
				Assert.Equal("Carvoeiros", credores.Rows[0]["Categoria"]);
			}
		}

		[Fact]
		public void ConsultasDaNotaDeEntrada()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				// Material 1 entered at 20 on invoice 1 and at 40 on the later invoice 2, and 40
				// is expected.
				Assert.Equal(40m, controle.ObterPrecodeCompra(1));
				// Material 3 never entered, so the price is 0.
				Assert.Equal(0m, controle.ObterPrecodeCompra(3));
				// Both classifications of invoice 1 are listed, each as ' - Cod. code: fiscal code
				// description', with a trailing space.
				Assert.Equal("Classif.Fiscais - Cod. A: 2601 Minério - Cod. B: 4402 Carvão ", controle.GerarTabelaClassificacoesFiscaisNota(controle.ObterNFE(1)));
				// Invoice 3 has no product items and yields a single space.
				Assert.Equal(" ", controle.GerarTabelaClassificacoesFiscaisNota(controle.ObterNFE(3)));
				// An output invoice gets a different prefix, and classification 2, used by both
				// its items, appears only once.
				Assert.Equal("Classificações Fiscais - Cod. B: 4402 Carvão ", controle.GerarTabelaClassificacoesFiscaisNota(controle.ObterNFS(1)));

				// Charcoal: the producer registration at the origin address.
				Assert.True(controle.EhNotaCarvao(controle.ObterNFE(3)));
				// Supplier 2 has two producer registrations, and the one tied to origin address 2
				// is chosen.
				Assert.Equal("IPR-FAZ", controle.ObterInscricaoEstadual(controle.ObterNFE(3)));
				// That origin address is the one returned.
				Assert.Equal("Fazenda B", controle.ObterEnderecoNota(controle.ObterNFE(3)).Logradouro);
				Assert.False(controle.EhNotaCarvao(controle.ObterNFE(1)));
				// For invoice 1 the supplier person's own IE is used.
				Assert.Equal("IE-BETA", controle.ObterInscricaoEstadual(controle.ObterNFE(1)));
				// With no EnderecoFornecedor set, the person's address is used.
				Assert.Equal("Rua A", controle.ObterEnderecoNota(controle.ObterNFE(1)).Logradouro);
				// Invoice 2 names address 3, which is also its supplier's address.
				Assert.Equal("Rua C", controle.ObterEnderecoNota(controle.ObterNFE(2)).Logradouro);

				// Items 400 + service 30 + expenses 10 + credit 4 + freight 7 - discount 5 - debits 4.
				decimal despesasCreditos;
				Assert.Equal(442m, controle.CalcularValorContabil(controle.ObterNFE(1), out despesasCreditos));
				// The out value collects the additions only: expenses 10 + credit 4 + freight 7 =
				// 21.
				Assert.Equal(21m, despesasCreditos);
				// Invoice 3 has no items and gives its ValorTotal of 75, and this overload has no
				// out parameter.
				Assert.Equal(75m, controle.CalcularValorContabil(controle.ObterNFE(3)));
			}
		}

		[Fact]
		public void CombosDeSeriesETiposSaoPodados()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				DataSet combos = new DataSet();
				// The combo tables carry the entity type in their names and are keyed so that rows
				// can be removed.
				DataTable series = combos.Tables.Add("Type_PelsaZa.SGE.Entidade.SerieNotaFiscal");
				series.PrimaryKey = new DataColumn[] { series.Columns.Add("AutoId", typeof(int)) };
				DataTable tipos = combos.Tables.Add("Type_PelsaZa.SGE.Entidade.TipoNotaFiscal");
				tipos.PrimaryKey = new DataColumn[] { tipos.Columns.Add("Codigo", typeof(string)) };
				for (int i = 1; i <= 5; i++)
				{
					series.Rows.Add(i);
				}
				tipos.Rows.Add("E");
				tipos.Rows.Add("F");

				controle.CarregarSeriesNotaFiscalSaidaEmpresaCorrente(combos);
				string restantes = "";
				foreach (DataRow linha in series.Rows)
				{
					restantes += linha[0] + ";";
				}
				// Series 2 (input), 3 (another company's configuration) and 4 (type F) are pruned,
				// series 1 (output, configuration 1) stays, and series 5, absent from
				// SerieNotaFiscal, is left as it was.
				Assert.Equal("1;5;", restantes);

				// "F" stays while the company has a forest-product series.
				controle.CarregarTipoNotaFiscalEntrada(combos);
				Assert.Equal(2, tipos.Rows.Count);
				ambiente.Executar("DELETE FROM SerieNotaFiscal WHERE AutoId = 4");
				controle.CarregarTipoNotaFiscalEntrada(combos);
				// Once series 4 is deleted, F is removed and only E remains.
				Assert.Single(tipos.Rows);
			}
		}

		[Fact]
		public void ParametrosDasNotas()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				DataRow entrada = controle.ObterParametrosNotaFiscalEntrada(2).Tables["NotaFiscalEntrada"].Rows[0];
				// Entry parameters come as columns prefixed with the table name.
				Assert.Equal("2/L", entrada["NotaFiscalEntradaFornecedor"] + "/" + entrada["NotaFiscalEntradaStatusNota"]);

				DataTable saida = controle.ObterParametrosNotaFiscalSaida(1).Tables["NotaFiscalSaida"];
				// Output parameters add ModeloImpressao, taken from series 1's model, and
				// IdentificadorPedido, taken from the PedidoNotaFiscalSaida row 7.
				Assert.Equal("1/False/5/1/7", saida.Rows[0]["AutoId"] + "/" + saida.Rows[0]["Cancelada"] + "/" + saida.Rows[0]["ClienteNota"] + "/"
					+ saida.Rows[0]["ModeloImpressao"] + "/" + saida.Rows[0]["IdentificadorPedido"]);
				// The model column is tagged with an EKey extended property that names its entity
				// type.
				Assert.Equal("Type_PelsaZa.SGE.Entidade.ModeloImpressaoNF", saida.Columns["ModeloImpressao"].ExtendedProperties["EKey"]);

				DataRow web = new ControleNotaFiscalEntrada(ambiente.Tpb).ObterParametros(1).Tables["NotaFiscalEntrada"].Rows[0];
				// The entry-specific controller uses other column names: FornecedorAutoId and
				// StatusNota.
				Assert.Equal("1/L", web["FornecedorAutoId"] + "/" + web["StatusNota"]);
			}
		}

		[Fact]
		public void DuplicarModeloCopiaAsPosicoesPositivas()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				Assert.True(controle.DuplicarModeloNotaFiscal(1, "MOD2", "Cópia"));
				// The copy gets the new code and description, the company code '01' as its filter,
				// and the original's font size and note type.
				Assert.Equal("MOD2/Cópia/01/9/S", Linha(ambiente, "SELECT Codigo || '/' || Descricao || '/' || FiltroEmpresaModelo || '/' || TamanhoFonte || '/' || TipoNota FROM ModeloImpressaoNF WHERE AutoId = 2"));
				// Zero and negative positions are left at the default, not at the previous field's.
				Assert.Equal("Numero 1 1 60 70|Data   2 10 ", ambiente.Valor("SELECT GROUP_CONCAT(Campo || ' ' || IFNULL(LI, ' ') || ' ' || LF || ' ' || CI || ' ' || IFNULL(CF, ''), '|') FROM PosicaoCampoNotaFiscal WHERE ModeloImpressaoCampo = 2"));

				Assert.False(controle.DuplicarModeloNotaFiscal(9, "MOD3", "Nada"));
				// An unknown model id returns false and adds no row.
				Assert.Equal(2L, ambiente.Valor("SELECT COUNT(*) FROM ModeloImpressaoNF"));
			}
		}
	}
}
