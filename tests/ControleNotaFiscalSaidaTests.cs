/*
 * Runs output-invoice operations of the same controller against a fresh database seeded from
 * Dados. The operations are receivables per payment-condition instalment with due-date rules,
 * agent and coordinator commissions, apuração pre-entries, stock, lot and production movements,
 * order-item billing and full cancellation. Calls within a fact build on each other, so
 * cancellation has to undo what the earlier stock, receivable, billing and lot calls wrote. Rows
 * are compared as strings joined in AutoId order through Linhas.
 */
using System;
using PelsaZa.SGE.Entidade;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Xunit;

namespace NotasFiscais.Testes
{
	public class ControleNotaFiscalSaidaTests
	{
		// Invoices 10, 11, 12 of 1000.00 on 30/60/90 days (30%, 50%, the rest). Client 1 pays on
		// the 5th business day (6 March is a holiday), client 2 on days 10 and 20, client 3 on
		// Tuesdays. Invoice 10: agent "R" with a "V" coordinator, two apuração pre-entries, two
		// accounting pre-entries, two product and two service items of order 1, out of materials
		// 1 and 2, attended by lots 1 and 2 and by heats 1 (for order item 1) and 2 (for none).
		// Invoice 11: agent "V" (movements up to 7) with a "B" coordinator.
		private const string Dados = @"
			INSERT INTO Empresa (AutoId, Codigo) VALUES (1, '01');
			INSERT INTO Responsavel (Codigo) VALUES ('ADMIN');
			INSERT INTO ConfiguracaoNotasFiscais (EmpresaConfiguracao, TipoMovtoCCAgComDefault, HistoricoMovtoCCAgComDefault) VALUES (1, 'C', 'Comissao');
			INSERT INTO ConfiguracaoVendas (EmpresaConfiguracao) VALUES (1);
			INSERT INTO ConfiguracaoProducao (ControleSaldoLote, EmpresaConfiguracao) VALUES ('NFS', '01');
			INSERT INTO InterfaceModulo (ModuloOrigem, ModuloDestino, Ativa) VALUES ('AR', 'FS', 1), ('FE', 'CT', 1);
			INSERT INTO SerieNotaFiscal (AutoId, Serie) VALUES (1, '1');
			INSERT INTO TipoOperacaoNF (AutoId, ContasReceber, Comissao) VALUES (1, 'S', 'S');
			INSERT INTO StatusDocumentosReceber (AutoId, Codigo, Descricao) VALUES (1, 'P', 'Pendente'), (2, 'C', 'Cancelado');
			INSERT INTO AgenteRecebedor (AutoId) VALUES (1);
			INSERT INTO TipoRecebimento (AutoId) VALUES (1);
			INSERT INTO CondicaoPagamento (AutoId) VALUES (1);
			INSERT INTO ParcelaCondicaoPagamento (CondicaoPgto, NumeroDias, Percentual) VALUES (1, 30, 0.3), (1, 60, 0.5), (1, 90, 0.2);
			INSERT INTO Pessoa (AutoId, Nome) VALUES (1, 'Uteis');
			INSERT INTO Cliente (AutoId, PessoaCliente, DiasUteisVencimento, DiaEspecialVencSemana) VALUES (1, 1, 5, 0), (2, 1, 0, 0), (3, 1, 0, 2);
			INSERT INTO DiaVencimentoCliente (ClienteVencimento, DiaVencimento) VALUES (2, 20), (2, 10);
			INSERT INTO Feriado (Dia, Mes) VALUES (6, 3);
			INSERT INTO AgenteComercial (AutoId, ComissaoAgenteComercial, Coordenador) VALUES (1, 'R', 2), (2, 'V', NULL), (3, 'V', 4), (4, 'B', NULL);
			INSERT INTO MovimentoCCAgenteComercial (AgenteComercialMovimento, Sequencial) VALUES (3, 1), (3, 7);
			INSERT INTO NotaFiscalSaida (AutoId, TelosRgUs, Numero, Serie, EmpresaNota, ClienteNota, TipoOperacaoNota, CondicaoPagamentoNota,
				AgenteComercialNota, DataEmissao, DataFaturamento, ValorTotalNota, ComissaoAgenteComercial, ComissaoCoordenador) VALUES
				(10, 'ADMIN', 1234, 1, 1, 1, 1, 1, 1, '2026-02-02', '2026-02-02', 1000, 50, 10),
				(11, 'ADMIN', 1235, 1, 1, 2, 1, 1, 3, '2026-02-14', '2026-02-14', 1000, 40, 8),
				(12, 'ADMIN', 1236, 1, 1, 3, 1, 1, NULL, '2026-02-02', NULL, 1000, 0, 0);
			INSERT INTO PreLancNFSApuracao (DocumentoApuracao, ContaApuracao, CentroApuracao, Valor) VALUES (10, 1, 1, 600), (10, 2, 1, 400);
			INSERT INTO PreLancamentoContabilNFS (NFSOrigem) VALUES (10), (10), (11);
			INSERT INTO Pedido (AutoId, Faturado) VALUES (1, 1);
			INSERT INTO PedidoNotaFiscalSaida (NFS, PedidoFaturado) VALUES (10, 1);
			INSERT INTO ItemPedidoProduto (AutoId, PedidoItem, QtdFaturada, QuantidadeFaturadaNF) VALUES (1, 1, 100, 0), (2, 1, 50, 0);
			INSERT INTO ItemPedidoServico (AutoId, QtdFaturada, QuantidadeFaturadaNF) VALUES (1, 10, 0), (2, 5, 0);
			INSERT INTO Material (AutoId) VALUES (1), (2);
			INSERT INTO SaldoEstoque (MaterialSaldo, AlmoxarifadoSaldo, Quantidade, ValorTotal, CustoMedio) VALUES (1, 1, 100, 1000, 10), (2, 1, 50, 250, 5);
			INSERT INTO ItemNFSProduto (AutoId, NFSItem, PedidoOrigem, ItemPedidoOrigem, Quantidade, MaterialItem, AlmoxarifadoItem) VALUES (1, 10, 1, 1, 40, 1, 1), (2, 10, 1, 2, 20, 2, 1);
			INSERT INTO ItemNFSServico (NFSItem, PedidoOrigem, ItemPedidoOrigem, Quantidade) VALUES (10, 1, 1, 4), (10, 1, 2, 3);
			INSERT INTO Lote (AutoId, Saldo, ItemPedidoLote) VALUES (1, 100, 1), (2, 50, 2);
			INSERT INTO Corrida (AutoId, ItemPedidoCorrida) VALUES (1, 1), (2, NULL);
			INSERT INTO AtendimentoLote (ItemNFSAtendimento, LoteAtendimento, QuantidadeAtendida) VALUES (1, 1, 30), (2, 2, 15), (2, 1, 5);
			INSERT INTO AtendimentoCorrida (ItemNFSAtendimento, CorridaAtendimento, QuantidadeAtendida) VALUES (1, 1, 10), (1, 2, 4);";

		private static string Linhas(Ambiente ambiente, string expressao, string tabela, params object[] valores)
		{
			return Convert.ToString(ambiente.Valor("SELECT group_concat(" + expressao + ", ' ') FROM (SELECT * FROM " + tabela + " ORDER BY AutoId)", valores));
		}

		/// <summary>
		/// Lists receivables whose number starts with the invoice number and a slash, formatted as
		/// 'number=value@yyyy-mm-dd'.
		/// </summary>
		private static string Recebiveis(Ambiente ambiente, int nota)
		{
			return Linhas(ambiente, "NumeroDocumento || '=' || ValorDocumentoReceber || '@' || substr(DataVencimentoDocumento, 1, 10)",
				"DocumentosReceber WHERE NumeroDocumento LIKE @p0", nota + "/%");
		}

		[Fact]
		public void DocumentosReceberUmPorParcelaComComissoesMovimentoEApuracao()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				// Splitting 1000 by 30/50/20% gives 300, 500 and 200. Each 30/60/90-day date moves
				// to its month's fifth business day, and the holiday pushes March's past the
				// weekend.
				Assert.True(controle.GerarDocumentosReceberNFS(10, 1, 1));
				Assert.Equal("1234/01=300@2026-03-09 1234/02=500@2026-04-07 1234/03=200@2026-05-07", Recebiveis(ambiente, 1234));
				// Agent mode 'R' splits the 50 commission the same way into 15, 25 and 10, with no
				// coordinator value on the documents.
				Assert.Equal("15R 25R 10R", Linhas(ambiente, "ValorComissaoAgenteComercial || MomentoGeracaoComissaoAgCom || ifnull(ValorComissaoCoordenador, '')", "DocumentosReceber"));
				// Coordinator 2 is in mode 'V', so its 10 goes to a single account movement with
				// sequential 1, since it had none before.
				Assert.Equal("2/1/10/10", Linhas(ambiente, "AgenteComercialMovimento || '/' || Sequencial || '/' || NumDocumento || '/' || Valor", "MovimentoCCAgenteComercial WHERE NumDocumento IS NOT NULL"));
				// Each apuração pre-entry, 600 and 400, is split per document: 180/120, 300/200
				// and 120/80.
				Assert.Equal("1:180 1:120 2:300 2:200 3:120 3:80", Linhas(ambiente, "DocumentoApuracao || ':' || Valor", "PreLancCRApuracao"));
				// Each document linked to invoice 10 gets one occurrence with its history.
				Assert.Equal(3L, ambiente.Valor("SELECT COUNT(*) FROM Ocorrencia o JOIN HistoricoDocumentosReceber h ON h.DocumentoReceberHistorico = o.DocumentosReceberOcorrencia JOIN DocumentoReceberNFS l ON l.DocReceber = o.DocumentosReceberOcorrencia AND l.NFSOrigem = 10"));

				// A second generation for the same invoice returns false.
				Assert.False(controle.GerarDocumentosReceberNFS(10, 1, 1));
				Assert.Equal(1000m, controle.VerificaValorDocumentosReceberNota(10));
				// The call returns the sum of the invoice's receivables, or -1 when the invoice
				// has none.
				Assert.Equal(-1m, controle.VerificaValorDocumentosReceberNota(11));
				// Receivables come back as XML.
				Assert.Contains("<Numero>1234/02</Numero>", controle.ObterDocumentosReceberNFS(10));
				// From Monday to day-of-week 2, Tuesday, is one day.
				Assert.Equal(1, controle.ObterDiferencaDiasSemana(DayOfWeek.Monday, 2));
			}
		}

		[Fact]
		public void VencimentosPorDiasFixosOuDiaDaSemanaERecusas()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				// With 9 instead of 1 as the second argument, the call returns false.
				Assert.False(controle.GerarDocumentosReceberNFS(11, 9, 1));
				ambiente.Executar("UPDATE NotaFiscalSaida SET Cancelada = 1 WHERE AutoId = 11");
				// A cancelled invoice also returns false.
				Assert.False(controle.GerarDocumentosReceberNFS(11, 1, 1));
				ambiente.Executar("UPDATE NotaFiscalSaida SET Cancelada = 0");

				Assert.True(controle.GerarDocumentosReceberNFS(11, 1, 1));
				// Client 2 pays on days 10 and 20, and each 30/60/90-day date falls between them
				// and moves to day 20.
				Assert.Equal("1235/01=300@2026-03-20 1235/02=500@2026-04-20 1235/03=200@2026-05-20", Recebiveis(ambiente, 1235));
				// Agent 3 is in mode 'V', so the documents carry no agent value, while coordinator
				// 4 is in mode 'B' and its 8 splits into 2.4, 4 and 1.6.
				Assert.Equal("2.4B 4B 1.6B", Linhas(ambiente, "ifnull(ValorComissaoAgenteComercial, '') || ValorComissaoCoordenador || MomentoGeracaoComissaoCoord", "DocumentosReceber"));
				// Agent 3's 40 goes to a single movement with sequential 8, after its existing 7.
				Assert.Equal("3/8/11/40", Linhas(ambiente, "AgenteComercialMovimento || '/' || Sequencial || '/' || NumDocumento || '/' || Valor", "MovimentoCCAgenteComercial WHERE NumDocumento IS NOT NULL"));

				// Wednesday 4 March and Friday 3 April move on to Tuesdays; Sunday 3 May stays.
				Assert.True(controle.GerarDocumentosReceberNFS(12, 1, 1));
				// Invoice 12 has no agent, so only its documents are checked.
				Assert.Equal("1236/01=300@2026-03-10 1236/02=500@2026-04-07 1236/03=200@2026-05-03", Recebiveis(ambiente, 1236));
			}
		}

		[Fact]
		public void SaidaDeEstoqueLotesEProducao()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				controle.GerarMovimentacaoNFS(controle.ObterNFS(10));
				// Outgoing quantities leave at average cost: 40 × 10 = 400 off material 1 gives
				// 60/600, and 20 × 5 = 100 off material 2 gives 30/150.
				Assert.Equal("60/600 30/150", Linhas(ambiente, "Quantidade || '/' || ValorTotal", "SaldoEstoque"));
				// Both invoice items are linked to the items of stock document 1.
				Assert.Equal(2L, ambiente.Valor("SELECT COUNT(*) FROM RelacaoItemEstoqueItemNFS r JOIN ItemDocumentoEstoque i ON i.AutoId = r.ItemEstoqueDestino AND i.Documento = 1"));

				controle.GerarMovimentacaoLote(controle.ObterNFS(10));
				// Lot attendances are subtracted: lot 1 loses 30 + 5 = 35 and holds 65, and lot 2
				// loses 15 and holds 35.
				Assert.Equal("65 35", Linhas(ambiente, "Saldo", "Lote"));

				for (int i = 1; i <= 2; i++)
				{
					ItemNFSProduto item = new ItemNFSProduto(ambiente.Tpb);
					item.Load(i);
					controle.GerarMovimentosProducao(item);
				}
				// Each lot or heat credits its own order item. Order item 1 gets 30 + 5 from lot 1
				// and 10 from heat 1, totalling 45, and order item 2 gets 15 from lot 2. Heat 2 is
				// tied to no order item and adds to neither.
				Assert.Equal("45 15", Linhas(ambiente, "QuantidadeEntregue", "ItemPedidoProduto"));

				controle.CancelarMovimentosProducao(controle.ObterNFS(10));
				Assert.Equal("0 0", Linhas(ambiente, "QuantidadeEntregue", "ItemPedidoProduto"));
				// Cancelling zeroes the delivered quantities and deletes the rows of both
				// attendance tables.
				Assert.Equal(0L, ambiente.Valor("SELECT (SELECT COUNT(*) FROM AtendimentoLote) + COUNT(*) FROM AtendimentoCorrida"));
			}
		}

		[Fact]
		public void CancelarDevolveTudoERecusaNotaRecebidaOuJaCancelada()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				controle.GerarMovimentacaoNFS(controle.ObterNFS(10));
				controle.GerarDocumentosReceberNFS(10, 1, 1);
				controle.AtualizaSituacaoFaturamentoItensPedidos(10);
				// Stock, receivables, billing and lots are all applied before the cancellation is
				// tried.
				controle.GerarMovimentacaoLote(controle.ObterNFS(10));

				ambiente.Executar("UPDATE DocumentosReceber SET TotalPrincipalRecebido = 1 WHERE AutoId = 3");
				Exception erro = Assert.ThrowsAny<Exception>(() => controle.CancelarNotaFiscalSaida(10));
				Assert.Contains("já houve recebimento", erro.Message);
				// One document with principal received blocks the cancellation, and stock is left
				// as it was.
				Assert.Equal("60/600 30/150", Linhas(ambiente, "Quantidade || '/' || ValorTotal", "SaldoEstoque"));
				ambiente.Executar("UPDATE DocumentosReceber SET TotalPrincipalRecebido = 0");

				controle.CancelarNotaFiscalSaida(10);
				// Cancellation restores both stock balances.
				Assert.Equal("100/1000 50/250", Linhas(ambiente, "Quantidade || '/' || ValorTotal", "SaldoEstoque"));
				// The stock document is marked as reversed and its item relations are removed.
				Assert.Equal("1 0", Linhas(ambiente, "Estornado || ' ' || (SELECT COUNT(*) FROM RelacaoItemEstoqueItemNFS)", "DocumentoEstoque"));
				// Receivables move to status row 2 ('C').
				Assert.Equal("2 2 2", Linhas(ambiente, "StatusDocumento", "DocumentosReceber"));
				// Their invoice links are deleted.
				Assert.Equal(0L, ambiente.Valor("SELECT COUNT(*) FROM DocumentoReceberNFS"));
				// The coordinator's movement for document 10 is flagged as cancelled.
				Assert.Equal(1L, ambiente.Valor("SELECT Cancelado FROM MovimentoCCAgenteComercial WHERE NumDocumento = '10'"));
				// Billed quantities on the order items return to 0 with situation P.
				Assert.Equal("0P 0P", Linhas(ambiente, "QuantidadeFaturadaNF || SituacaoFaturamentoItemPedido", "ItemPedidoProduto"));
				// The lots return to 100 and 50.
				Assert.Equal("100 50", Linhas(ambiente, "Saldo", "Lote"));
				// The accounting pre-entries of invoice 10 are deleted, while invoice 11's stays.
				Assert.Equal("11", Linhas(ambiente, "NFSOrigem", "PreLancamentoContabilNFS"));
				Assert.Equal(1L, ambiente.Valor("SELECT Cancelada FROM NotaFiscalSaida WHERE AutoId = 10"));

				erro = Assert.ThrowsAny<Exception>(() => controle.CancelarNotaFiscalSaida(10));
				Assert.Equal("A nota fiscal de saída já está cancelada.", erro.Message);
				// A second cancellation is refused and leaves the order items at 0.
				Assert.Equal("0P 0P", Linhas(ambiente, "QuantidadeFaturadaNF || SituacaoFaturamentoItemPedido", "ItemPedidoProduto"));
			}
		}

		[Fact]
		public void FaturamentoDosItensDePedidoEEstorno()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				controle.AtualizaSituacaoFaturamentoItensPedidos(10);
				Assert.Equal("40 20", Linhas(ambiente, "QuantidadeFaturadaNF", "ItemPedidoProduto"));
				Assert.Equal("4 3", Linhas(ambiente, "QuantidadeFaturadaNF", "ItemPedidoServico"));
				// Billed quantities become the invoice's item quantities, and the order's Faturado
				// flag is cleared.
				Assert.Equal(0L, ambiente.Valor("SELECT Faturado FROM Pedido"));

				// The ordered QtdFaturada reached gives "E"; a service is capped at it.
				controle.AtualizaSituacaoFaturamentoItemPedidoProduto(1, "A", 10);
				controle.AtualizaSituacaoFaturamentoItemPedidoProduto(2, "A", 30);
				controle.AtualizaSituacaoFaturamentoItemPedidoServico(1, "A", 7);
				controle.AtualizaSituacaoFaturamentoItemPedidoServico(2, "A", 1);
				// Product 1 reaches 50 of its 100 ('A') and product 2 reaches 50 of its 50 ('E').
				Assert.Equal("50A 50E", Linhas(ambiente, "QuantidadeFaturadaNF || SituacaoFaturamentoItemPedido", "ItemPedidoProduto"));
				// Service 1's 4 + 7 is capped at its 10 ('E'), and service 2 reaches 4 of its 5
				// ('A').
				Assert.Equal("10E 4A", Linhas(ambiente, "QuantidadeFaturadaNF || SituacaoFaturamentoItemPedido", "ItemPedidoServico"));

				controle.AtualizaSituacaoFaturamentoItensPedidos(10, true);
				// Reversal subtracts the invoice's quantities and sets 'P': 50 − 40 = 10 and 50 −
				// 20 = 30.
				Assert.Equal("10P 30P", Linhas(ambiente, "QuantidadeFaturadaNF || SituacaoFaturamentoItemPedido", "ItemPedidoProduto"));
				// The services go to 10 − 4 = 6 and 4 − 3 = 1.
				Assert.Equal("6P 1P", Linhas(ambiente, "QuantidadeFaturadaNF || SituacaoFaturamentoItemPedido", "ItemPedidoServico"));
			}
		}

		[Fact]
		public void MovimentosDoAgenteEDoCoordenadorComOProximoSequencial()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				// Invoice 11 writes only agent 3's 'V' movement, with sequential 8, and its 'B'
				// coordinator gets none.
				controle.GerarMovimentosCCAgenteComercial(11);
				// Invoice 10 writes only coordinator 2's 'V' movement, and the 'R' agent gets
				// none.
				controle.GerarMovimentosCCAgenteComercial(10);
				AgenteComercial agente = new AgenteComercial(ambiente.Tpb);
				agente.Load(1);
				// This overload writes movements for both the agent and its coordinator with the
				// given document, date and values, whatever their modes. Agent 1 gets sequential 1
				// and coordinator 2 its next, 2, and 12.345 and 3.336 are stored as 12.34 and
				// 3.34.
				controle.GerarMovimentosCCAgenteComercial(agente, "D9", new DateTime(2026, 3, 1), 12.345m, 3.336m);
				// The history is the configured default 'Comissao' followed by ' - ' and the
				// document number, and movements written for an invoice take its emission date.
				Assert.Equal("3/8/11/40/2026-02-14/Comissao - 11 2/1/10/10/2026-02-02/Comissao - 10 1/1/D9/12.34/2026-03-01/Comissao - D9 2/2/D9/3.34/2026-03-01/Comissao - D9",
					Linhas(ambiente, "AgenteComercialMovimento || '/' || Sequencial || '/' || NumDocumento || '/' || Valor || '/' || substr(DataDocumento, 1, 10) || '/' || Historico",
					"MovimentoCCAgenteComercial WHERE NumDocumento IS NOT NULL"));
			}
		}
	}
}
