/*
 * Coordinates incoming (entrada) and outgoing (saída) fiscal notes: it processes and unprocesses
 * them, cancels and deletes them, and drives the effects on stock documents, purchase orders,
 * payables, receivables, commercial-agent current accounts, order billing state and result
 * pre-postings. Each method loads entities by id through the broker given to the base class, edits
 * them and calls Update or Delete, and builds helper controllers on that same broker, so all
 * writes share whatever transaction is open on it. Some methods open, commit and roll back a
 * transaction themselves, some leave that to the caller through a flag, and others open none.
 * Failures are mostly turned into a numbered message of the error package and rethrown as a plain
 * Exception carrying the full description. Processing an incoming note reverses and regenerates
 * its stock moves, creates the payable, deducts purchase orders and sets status "P"; unprocessing
 * undoes these steps and sets status "L".
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using Telos.Context;
using Telos.Server;
using Telos.Server.Control;
using Telos.Server.Persistence;
using Telos.Server.Persistence.Sql;
using Telos.Collections;
using PelsaZa.OfficeManager;
using PelsaZa.OfficeManager.ControleSv;
using PelsaZa.OfficeManager.Entidade;
using PelsaZa.SGE;
using PelsaZa.SGE.ControleSv;
using PelsaZa.SGE.Controladoria.Contabilidade.InterfaceSv;
using PelsaZa.SGE.Entidade;
using PelsaZa.SGE.Interface.CarvaoNFSv;
using PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv;
using PelsaZa.SGE.Vendas.ControleSv;
using PelsaZa.SGE.Controladoria.ApuracaoResultados.ControleSv;
using PelsaZa.SGE.Siderurgia.Producao.ControleSv;
using PelsaZa.SGE.Siderurgia.Entidade;

namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
	/// <summary>
	/// Holds no state of its own beyond the broker passed to the base constructor. Every call
	/// creates fresh entity and controller instances on that broker, so a caller that opened a
	/// transaction gets all of these writes inside it.
	/// </summary>
	public class ControleNotaFiscal : TelosControlSv
	{
		/// <summary>
		/// Package name passed with a message number to Thread.Exception.Raise. A few checks in
		/// DesprocessarNotaFiscalSaida raise from the package "ActCancelarNFSCl" instead.
		/// </summary>
		private const string PACOTE_MENSAGENS_ERRO = "c-NotasFiscaisSv";
		

		public ControleNotaFiscal(TelosPersistenceBroker tpb) : base(tpb) {}

		/// <summary>
		/// Binds a new entity to the id and returns it only when Exists() finds the row, otherwise
		/// null. GerarDocumentosReceberNFS, ObterDocumentosReceberNFS and
		/// VerificaValorDocumentosReceberNota test for null; the DesprocessarNotaFiscalSaida
		/// overloads that take an id pass the result on directly.
		/// </summary>
		public NotaFiscalSaida ObterNFS (int idNFS)
		{
			NotaFiscalSaida nfs = new NotaFiscalSaida(base.telosPb);
			nfs.AutoId = idNFS;
			if (!nfs.Exists())
				return null;
			return nfs;
		}

		/// <summary>
		/// Same lookup for incoming notes: returns null when the id has no row. Here the key
		/// property is AutoID, while outgoing notes use AutoId.
		/// </summary>
		public NotaFiscalEntrada ObterNFE (int idNFE)
		{
			NotaFiscalEntrada nfe = new NotaFiscalEntrada(base.telosPb);
			nfe.AutoID = idNFE;
			if (!nfe.Exists())
				return null;
			return nfe;
		}

		/// <summary>
		/// Hands the outgoing note to ControleMovimentacaoNotaFiscal, which generates its stock
		/// movements on this broker. The single-argument overload calls this one with true.
		/// </summary>
		public void GerarMovimentacaoNFS (NotaFiscalSaida nfs,
			bool vendas)
		{
			ControleMovimentacaoNotaFiscal cSupr = new ControleMovimentacaoNotaFiscal(base.telosPb);
			cSupr.GerarMovimentacao(nfs);
		}

		/// <summary>
		/// Removes the note's quantities from production lot balances. DesprocessarNotaFiscalSaida
		/// puts them back with RecolocarSaldoLote, but only when the company's production
		/// configuration has ControleSaldoLote equal to "NFS".
		/// </summary>
		public void GerarMovimentacaoLote (NotaFiscalSaida nfs)
		{
			// Faz a baixa de movimento dos lotes de produção
			ControleLote cL=new ControleLote(base.telosPb);
			cL.RetirarSaldoLote(nfs);
		}

		public void GerarMovimentacaoNFS (NotaFiscalSaida nfs)
		{
			GerarMovimentacaoNFS(nfs, true);
		}

		/// <summary>
		/// Generates stock movement only for notes with product items, so a note that has service
		/// items alone creates none. ProcessarNotaFiscalEntrada calls EstornarMovimentacaoEstoque
		/// before this, so processing the same note again does not leave two sets of movements.
		/// </summary>
		public void GerarMovimentacaoNFE (NotaFiscalEntrada nfe)
		{
			// Verifica se contem itens na NFE de Produtos
			if (nfe.ItensNotaFiscalEntrada.HasObjects)
			{
				// Movimenta os estoques e ativos e já atualiza os custos
				ControleMovimentacaoNotaFiscal cSuprimentos = new ControleMovimentacaoNotaFiscal(base.telosPb);
				cSuprimentos.GerarMovimentacao(nfe);
			}
		}

		/// <summary>
		/// The mother note is checked before anything is written: a missing id throws Exception
		/// "NotaMaeNaoExiste", and no movement is generated for the complementary note.
		/// </summary>
		public void GerarMovimentacaoNFEComplementar (NotaFiscalEntrada nfeComplementar, int idNotaFiscalMae)
		{
			NotaFiscalEntrada nfeMae = new NotaFiscalEntrada (base.telosPb);
			nfeMae.AutoID = idNotaFiscalMae;

			if (!nfeMae.Exists())
				throw new Exception("NotaMaeNaoExiste");

			// Movimenta os estoques e ativos e já atualiza os custos
			ControleMovimentacaoNotaFiscal cSuprimentos = new ControleMovimentacaoNotaFiscal(base.telosPb);
			cSuprimentos.GerarMovimentacaoNFEComplementar(nfeComplementar, nfeMae);
		}

		/// <summary>
		/// For each product and each service item linked to a purchase-order item, deducts the item
		/// quantity from that order item's pending quantity and adds it to the received quantity.
		/// The amount actually consumed is written back on the note item. After both loops, payment
		/// forecasts are regenerated once for each order that was touched.
		/// ProcessarNotaFiscalEntrada calls this after the payable is generated.
		/// </summary>
		public void AbaterOrdemCompra(NotaFiscalEntrada nfe)
		{
			ItensNFEProduto itensProdNota = nfe.ItensNotaFiscalEntrada;
			// Collects distinct order ids. Several note items can point to items of the same
			// order, and the Contains checks make sure GerarPrevisoesContasPagar runs only once
			// per order.
			ArrayList listaOrdensCompraParaAtualizar = new ArrayList (10);
			int countItensProdNota;
			// The item count is assigned inside the condition and the same variable is reused for
			// the service items below. An empty product list skips straight to the services.
			if ((countItensProdNota = itensProdNota.ObjectsCount) > 0)
			{
				for (int i=0;i < countItensProdNota; i++)
				{
					if (itensProdNota[i].ItemOrdemCompraNota != null)
					{
						if ( itensProdNota[i].ItemOrdemCompraNota != null )
						{
							// Carregando id do produto da ordem
							ItemOrdemCompra produtoOrdemCompra = new ItemOrdemCompra(base.telosPb);
							// The order item is reloaded by the id taken from the link, and it is
							// edited on that copy. A link whose row no longer exists throws
							// NullReferenceException with the entity name, and this happens before
							// the current item is changed.
							produtoOrdemCompra.AutoId = itensProdNota[i].ItemOrdemCompraNota.AutoId;
							if (!produtoOrdemCompra.Exists())
								throw new NullReferenceException("ItemOrdemCompra");
							produtoOrdemCompra.Edit();
							// Calculando pendente para gravar na nota (qtd realmente abatida da ordem)
							// Atualizando a ordem e a nota fiscal
							if (itensProdNota[i].Quantidade > produtoOrdemCompra.QuantidadePendente)
							{
								// A note delivering more than is still pending consumes only the
								// pending amount. Example: pending 10 and item quantity 12 give
								// QtdPendenteItemOrdemCompra 10, received +10 and pending 0; the
								// extra 2 is not recorded against the order. All values are
								// rounded to 3 decimal places.
								itensProdNota[i].QtdPendenteItemOrdemCompra = decimal.Round(produtoOrdemCompra.QuantidadePendente,3);  
								produtoOrdemCompra.QuantidadeRecebida += decimal.Round(produtoOrdemCompra.QuantidadePendente,3);  
								produtoOrdemCompra.QuantidadePendente = 0;  
							}
							else
							{
								// Normal case, with quantities rounded to 3 places: pending 10 and
								// item quantity 4 give QtdPendenteItemOrdemCompra 4, pending 6 and
								// received +4.
								itensProdNota[i].QtdPendenteItemOrdemCompra = decimal.Round(itensProdNota[i].Quantidade,3);  
								produtoOrdemCompra.QuantidadePendente -= decimal.Round(itensProdNota[i].Quantidade,3);  
								produtoOrdemCompra.QuantidadeRecebida += decimal.Round(itensProdNota[i].Quantidade,3);   
							}
							// The order id is read before the updates, and it is added to the list
							// only after the order item and the note item are both saved.
							int idOrdem = produtoOrdemCompra.OrdemCompra.AutoId;
							produtoOrdemCompra.Update(true);
							itensProdNota[i].Update();
							if (!listaOrdensCompraParaAtualizar.Contains(idOrdem))
								listaOrdensCompraParaAtualizar.Add(idOrdem);
						}
					}
				}
			}

			// Service items follow the same deduction rules against ItemServicoOrdemCompra rows. A
			// missing row throws NullReferenceException("ItemServicoOrdemCompra").
			ItensNFEServico itensServicoNota = nfe.NotaFiscalDoItemServico;
			if ((countItensProdNota = itensServicoNota.ObjectsCount) > 0)
			{
				for (int i=0;i < countItensProdNota; i++)
				{
					if (itensServicoNota[i].ItemOrdemCompraNota != null)
					{
						if ( itensServicoNota[i].ItemOrdemCompraNota != null )
						{
							ItemServicoOrdemCompra servicoOrdemCompra = new ItemServicoOrdemCompra(base.telosPb);
							servicoOrdemCompra.AutoId = itensServicoNota[i].ItemOrdemCompraNota.AutoId;
							if (!servicoOrdemCompra.Exists())
								throw new NullReferenceException("ItemServicoOrdemCompra");
							servicoOrdemCompra.Edit();
							// Calculando pendente para gravar na nota (qtd realmente abatida da ordem)
							// Atualizando a ordem e a nota fiscal
							if (itensServicoNota[i].Quantidade > servicoOrdemCompra.QuantidadePendente)
							{
								// Same clamp as for products: the service consumes at most the
								// pending quantity, and pending becomes 0.
								itensServicoNota[i].QtdPendenteItemOrdemCompra = decimal.Round(servicoOrdemCompra.QuantidadePendente,3);  
								servicoOrdemCompra.QuantidadeRecebida += decimal.Round(servicoOrdemCompra.QuantidadePendente,3);  
								servicoOrdemCompra.QuantidadePendente = 0;  
							}
							else
							{
								itensServicoNota[i].QtdPendenteItemOrdemCompra = decimal.Round(itensServicoNota[i].Quantidade,3);
								servicoOrdemCompra.QuantidadePendente -= decimal.Round(itensServicoNota[i].Quantidade,3);  
								servicoOrdemCompra.QuantidadeRecebida += decimal.Round(itensServicoNota[i].Quantidade,3);   
							}
							int idOrdem = servicoOrdemCompra.OrdemCompra.AutoId;
							servicoOrdemCompra.Update();
							itensServicoNota[i].Update();
							if (!listaOrdensCompraParaAtualizar.Contains(idOrdem))
								listaOrdensCompraParaAtualizar.Add(idOrdem);
						}
					}
				}
			}

			// Atualiza os status da ordem de compra para o estado em que se encontram agora
			ControlePrevisaoPagamento cPrevPgto;
			// One forecast controller serves every collected order id. The list is empty when no
			// item was linked to an order, and then no forecast is regenerated.
			cPrevPgto = new ControlePrevisaoPagamento( base.telosPb );
			foreach( int idOrdemCompra in listaOrdensCompraParaAtualizar )
			{	
				cPrevPgto.GerarPrevisoesContasPagar(idOrdemCompra);
			}
		}


		/// <summary>
		/// Unprocesses the note first. That step fails for a note already cancelled and for one
		/// whose receivables have principal received, and then nothing is marked. Only after it
		/// succeeds is the note reloaded and flagged Cancelada. No transaction is opened here.
		/// Because the id overload passes edicao false, the accounting pre-posting is also undone
		/// when interface "FE"/"CT" is active.
		/// </summary>
		public void CancelarNotaFiscalSaida(int idNFS)
		{
			DesprocessarNotaFiscalSaida(idNFS);
			NotaFiscalSaida nfs = new NotaFiscalSaida(base.telosPb);
			nfs.Load(idNFS);
			nfs.Edit();
			nfs.Cancelada = true;
			nfs.Update();
		}

		/// <summary>
		/// Default overload: runs in its own transaction and is not a cancellation, so stock
		/// movements and purchase-order links are kept.
		/// </summary>
		public string DesprocessarNotaFiscalEntrada(int idNotaFiscalEntrada)
		{
            return DesprocessarNotaFiscalEntrada(idNotaFiscalEntrada, true, false);
		}

        /// <summary>
        /// Validation runs before any write. The note must exist, and every commitment of its
        /// payables must be in situation "PD" or belong to a cancelled document. Then, optionally
        /// inside its own transaction, it cancels the payables and deletes their links to the note,
        /// gives received quantities back to order items, and, on cancellation, reverses stock and
        /// unlinks the items from their orders. Finally it sets status "L". It returns "OK"; every
        /// failure is rethrown as message 5 wrapping the inner description.
        /// </summary>
        public string DesprocessarNotaFiscalEntrada(int idNotaFiscalEntrada, bool usarTransacao, bool cancelamento)	
		{
			// Records whether this call began the transaction, so the outer catch rolls back only
			// its own. With usarTransacao false the caller owns the transaction, as
			// DeletarNotaFiscalEntrada does through PreDeletarNotaFiscalEntrada.
			bool transacaoIniciada = false;
			try
			{
				NotaFiscalEntrada notaFiscalEntrada = ObterNFE(idNotaFiscalEntrada);

				if (notaFiscalEntrada == null)
				{
					// A missing note raises message 9 with the id. The outer catch then wraps it
					// again as message 5, so callers see the nested description.
					this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 9, idNotaFiscalEntrada.ToString() );
					throw new Exception(this.Thread.Exception.FullDescription);
				}

				// Payable links are loaded once, before the transaction. The same set serves both
				// the blocking check and the cancellation loop further down.
				DocumentosPagarNFE dNfe = new DocumentosPagarNFE ( base.telosPb );
				dNfe.FilterByNFEOrigem(notaFiscalEntrada);
				dNfe.LoadSet();
				foreach (DocumentoPagarNFE doc in dNfe)
				{
					foreach (Compromisso compromisso in doc.DocPagar.ListaCompromissos)
					{
						// A single commitment outside "PD" whose document is not cancelled blocks
						// the whole unprocessing with message 7. Nothing has been written yet at
						// this point.
						if (compromisso.SituacaoCompromissoCompromisso != "PD" &&
							!compromisso.DocumentoCompromisso.Cancelado)
						{
							this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 7);
							throw new Exception(this.Thread.Exception.FullDescription);
						}
					}
				}

				// The transaction starts only after the read-only checks, so a blocked note never
				// opens one.
				if (usarTransacao)
					base.telosPb.BeginTransaction();
				transacaoIniciada = usarTransacao;

				try
				{
					// Verificando se existe documento a pagar e o cancela
					if (dNfe.ObjectsCount > 0)
					{
						// The set was already enumerated by the check above, and MoveFirst is
						// called before walking it again.
						dNfe.MoveFirst();
						foreach (DocumentoPagarNFE docPagarNFE in dNfe)
						{
							// Payables that are already cancelled are left unchanged, but their
							// link row to the note is deleted in both cases.
							if (!docPagarNFE.DocPagar.Cancelado)
							{
								docPagarNFE.DocPagar.Edit();
								docPagarNFE.DocPagar.Cancelado = true;
								docPagarNFE.DocPagar.Update(true);
							}
							// Apagando as referencias do doc pagar na nota
							docPagarNFE.Delete();
						}
					}
				}
				catch(Exception e)
				{
					this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 6, e.Message );
					throw new Exception(this.Thread.Exception.FullDescription);
				}

				// Service items are loaded through their own filtered set, and the set is reused
				// later for unlinking when cancelling.
				ItensNFEServico nfeItemServico = new ItensNFEServico ( base.telosPb );
				nfeItemServico.FilterByNFSItem(notaFiscalEntrada);
				nfeItemServico.LoadSet();

				try
				{
					// Removendo as qtd lidadas da ordem de compra
					foreach (ItemNFEProduto itFP in notaFiscalEntrada.ItensNotaFiscalEntrada)
					{
						if (itFP.ItemOrdemCompraNota != null)
						{
							itFP.ItemOrdemCompraNota.Edit();
							// Math.Min keeps the received quantity from going below zero. Example:
							// received 5 and item quantity 8 subtract 5, giving 0; received 10 and
							// item quantity 8 give 2.
							itFP.ItemOrdemCompraNota.QuantidadeRecebida -= Math.Min(itFP.ItemOrdemCompraNota.QuantidadeRecebida, itFP.Quantidade);
							itFP.ItemOrdemCompraNota.Update();
						}
					}
					foreach (ItemNFEServico itFS in nfeItemServico)
					{
						if (itFS.ItemOrdemCompraNota != null)
						{
							// The same clamped subtraction is applied to service order items.
							itFS.ItemOrdemCompraNota.QuantidadeRecebida -= Math.Min(itFS.ItemOrdemCompraNota.QuantidadeRecebida, itFS.Quantidade);
							itFS.ItemOrdemCompraNota.Update();
						}
					}
				}
				catch(Exception e)
				{
					this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 8, e.Message );
					throw new Exception(this.Thread.Exception.FullDescription);
				}

                // Only on cancellation: stock documents created by the note are reversed, and each
                // item's order link is cleared. After the link is cleared, a later
                // AbaterOrdemCompra skips these items.
                if (cancelamento)
                {
                    EstornarMovimentacaoEstoque(notaFiscalEntrada);
                    foreach (ItemNFEProduto item in notaFiscalEntrada.ItensNotaFiscalEntrada)
                    {
                        item.Edit();
                        item.ItemOrdemCompraNota = null;
                        item.Update();
                    }
                    foreach (ItemNFEServico item in nfeItemServico)
                    {
                        item.Edit();
                        item.ItemOrdemCompraNota = null;
                        item.Update();
                    }
                }

				// Status "L" is written last, inside the transaction. ProcessarNotaFiscalEntrada
				// rejects only "P", so an unprocessed note can be processed again.
				notaFiscalEntrada.Edit();
				notaFiscalEntrada.StatusNota = "L";
				notaFiscalEntrada.Update();

				if (usarTransacao)
					base.telosPb.Transaction.Commit();
			}
			catch(Exception e)
			{
				// Rollback happens only when this call opened the transaction. Otherwise the
				// caller decides, and the caller's transaction still holds the partial writes.
				if (transacaoIniciada)
					base.telosPb.Transaction.RollBack();
				this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 5, e.Message );
				throw new Exception(this.Thread.Exception.FullDescription);
			}
			return "OK";
		}

		/// <summary>
		/// Loads by id and unprocesses with edicao false, so the accounting pre-posting is also
		/// undone when its interface is active.
		/// </summary>
		public void DesprocessarNotaFiscalSaida ( int idNotaFiscalSaida )
		{
			NotaFiscalSaida notaFiscalSaida = ObterNFS( idNotaFiscalSaida );
			DesprocessarNotaFiscalSaida ( notaFiscalSaida, false );
		}

		/// <summary>
		/// Same as the single-argument overload, but the caller chooses edicao; true keeps the
		/// accounting pre-posting.
		/// </summary>
		public void DesprocessarNotaFiscalSaida ( int idNotaFiscalSaida, bool edicao )
		{
			NotaFiscalSaida notaFiscalSaida = ObterNFS( idNotaFiscalSaida );
			DesprocessarNotaFiscalSaida ( notaFiscalSaida, edicao );
		}

		/// <summary>
		/// Checks run in this order, before any write: the note is not cancelled (19), no
		/// receivable has principal received (ActCancelarNFSCl 2), status "C" exists (3), and a
		/// sales configuration exists (4). It then reverses linked stock documents, marks
		/// receivables "C" and unlinks them, cancels agent movements, reverts order billing,
		/// restores lot balance when configured, and undoes the pre-posting unless edicao. It opens
		/// no transaction, so a failing stage leaves earlier stages written unless the caller rolls
		/// back.
		/// </summary>
		public void DesprocessarNotaFiscalSaida ( NotaFiscalSaida nfs, bool edicao )
		{
			if (nfs.Cancelada)
			{
				this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 19);
				throw new Exception(this.Thread.Exception.FullDescription);
			}

			DocumentosReceberNFS docsReceberNFS = new DocumentosReceberNFS ( base.telosPb );
			docsReceberNFS.FilterByNFSOrigem(nfs);
			docsReceberNFS.LoadSet();
            foreach (DocumentoReceberNFS doc in docsReceberNFS)
            {
                if (doc.DocReceber.TotalPrincipalRecebido > 0)
                {
                    this.Thread.Exception.Raise("ActCancelarNFSCl", 2);
					throw new Exception(this.Thread.Exception.FullDescription);
                }
            }
			
			// The status with code "C" is looked up before anything is written, so missing
			// configuration fails early. The same instance is later assigned to every receivable
			// of the note.
			StatusDocumentosReceber statusReceber = new StatusDocumentosReceber ( base.telosPb );
			statusReceber.Codigo = "C";
			if (!statusReceber.Exists())
			{
				this.Thread.Exception.Raise( "ActCancelarNFSCl", 3);
				throw new Exception(this.Thread.Exception.FullDescription);
			}

			ControleConfiguracaoVendas cConfVendas = new ControleConfiguracaoVendas (base.telosPb);
			// The configuration is looked up for the company code stored in the session under
			// "EmpresaCorrente". A null result stops the operation with message 4.
			ConfiguracaoVendas cfg = cConfVendas.ObterConfiguracaoVendas(this.Thread.Session.CustomValue["EmpresaCorrente"].ToString());
			if (cfg == null)
			{
				this.Thread.Exception.Raise( "ActCancelarNFSCl", 4);
				throw new Exception(this.Thread.Exception.FullDescription);
			}

			// Carrega os movimentos de conta corrente do agente comercial baseados nessa NFS (caso existam)
			MovimentosCCAgenteComercial movtosAgCom = new MovimentosCCAgenteComercial (base.telosPb);
			// Agent movements are matched through their document number equal to the note's EKey.
			// That is the number GerarDocumentosReceberNFS and GerarMovimentosCCAgenteComercial
			// give them.
			movtosAgCom.FilterByNumDocumento(nfs.EKey);
			movtosAgCom.LoadSet();

			/* A atualização do custo médio e do saldo físico do estoque será realizada através 
			* dos documentos de estoque que referenciavam essa nota.
			* */
			try
			{
				// Carregando Todos os itens da NFS
				ItensNFSProduto itensNFS = new ItensNFSProduto (base.telosPb);
				itensNFS.FilterByNFSItem(nfs);

				// Carregando o relacionamento entre o item da NFS e os Item de estoque
				// que originaram esse item.
				RelacoesItensEstoquesItensNFS relItensEstNFS = new RelacoesItensEstoquesItensNFS (base.telosPb);
				// Relations are found through the filtered item set of the note, without loading
				// the items themselves.
				relItensEstNFS.FilterByItemNFSOrigem(itensNFS);
				relItensEstNFS.LoadSet();

				if (relItensEstNFS.HasObjects)
				{
					ControleDocumentoEstoque cDocEst = new ControleDocumentoEstoque (base.telosPb);
					// The hashtable is used as a set of stock document ids, so each document is
					// reversed once however many relations point to it. Example: three relations
					// spread over two documents give two reversals.
					Hashtable documentosParaDeletar = new Hashtable();

					// Deletando os relacionamentos
					foreach (RelacaoItemEstoqueItemNFS relItemES in relItensEstNFS)
					{
						if (!documentosParaDeletar.ContainsKey(relItemES.ItemEstoqueDestino.Documento.AutoId))
						{
							documentosParaDeletar.Add(relItemES.ItemEstoqueDestino.Documento.AutoId, null);
						}
						// All relations are deleted before any document is reversed.
						relItemES.Delete();
					}

					// Invocando as procedures de estorno de documento de estoque
					// que irão atualizar o saldo físico e atualizar o custo médio
					foreach(int idDocEstoque in documentosParaDeletar.Keys)
					{
						// Each distinct stock document is reversed through
						// ControleDocumentoEstoque. Any failure in this block is reported as
						// message 10.
						cDocEst.EstornarDocumentoEstoque(idDocEstoque, 0, 0);
					}
				}
			}
			catch(Exception e)
			{
				this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 10, e.Message );
				throw new Exception(this.Thread.Exception.FullDescription);
			}
			
			try
			{
				// Receivables get status "C" and their link rows to the note are deleted. The
				// receivable documents themselves remain, so a later GerarDocumentosReceberNFS no
				// longer finds them and can generate new ones.
				if (docsReceberNFS.ObjectsCount > 0)
				{
					docsReceberNFS.MoveFirst();
					foreach (DocumentoReceberNFS docReceber in docsReceberNFS)
					{
						docReceber.DocReceber.Edit();
						docReceber.DocReceber.StatusDocumento = statusReceber;
						docReceber.DocReceber.Update();
						docReceber.Delete();
					}
				}
			}
			catch(Exception e)
			{
				this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 11, e.Message );
				throw new Exception(this.Thread.Exception.FullDescription);
			}

			try
			{
				// Movements already generated for the note's EKey are flagged Cancelado rather
				// than deleted.
				foreach (MovimentoCCAgenteComercial movAgCom in movtosAgCom)
				{
					movAgCom.Edit();
					movAgCom.Cancelado = true;
					movAgCom.Update();
				}
			}
			catch (Exception e)
			{
				this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 12, e.Message );
				throw new Exception(this.Thread.Exception.FullDescription);
			}
			// Altera situação de faturamento dos itens de pedidos
			try
			{
				// Passing true takes the cancellation path: each order item goes back to situation
				// "P" and loses the note's quantity, and every linked order is marked not billed.
				this.AtualizaSituacaoFaturamentoItensPedidos(nfs.AutoId, true);
			}
			catch(Exception e)
			{
				this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 13, e.Message );
				throw new Exception(this.Thread.Exception.FullDescription);
			}
			// Aplica o estorno ao saldo disponível caso a empresa configure dessa forma 

			try
			{
				ControleEmpresa cEmpr = new ControleEmpresa (base.telosPb);
				ConfiguracoesProducao configProdutos = new ConfiguracoesProducao (base.telosPb);
				// Only the first configuration row of the current company is consulted. Without
				// any row the lot balance is left unchanged.
				configProdutos.FilterByEmpresaConfiguracao(cEmpr.EmpresaCorrente.Codigo);
				configProdutos.LoadSet();
				if (configProdutos.HasObjects)
				{
					if (configProdutos.CurrentObject.ControleSaldoLote.Equals("NFS"))
					{
						ControleLote cL=new ControleLote(base.telosPb);
						cL.RecolocarSaldoLote(nfs);
					}
				}
			}
			catch(Exception e)
			{
				this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 16, e.Message );
				throw new Exception(this.Thread.Exception.FullDescription);
			}

            // Skipped when edicao is true. Otherwise the pre-posting is undone only if interface
            // "FE"/"CT" is active.
            if (!edicao && new ControleSistema(base.telosPb).InterfaceEstaAtiva("FE", "CT"))
                (new GeradorPreLancamentosFaturamentoSaida(base.telosPb)).DesfazerPreLancamentoContabil(nfs);
		}

		/// <summary>
		/// Deletes every relation between the note's product items and stock items, then reverses
		/// each distinct stock document they pointed to. Reversal updates physical balance and
		/// average cost, as the comments inside the method note.
		/// ExcecaoDocumentoNaoPodeSerEstornado is reported as message 4 and any other failure as
		/// message 5. A note without relations passes through without effect.
		/// </summary>
		public void EstornarMovimentacaoEstoque (NotaFiscalEntrada nfe)
		{
			try
			{
				// Carregando Todos os itens da NFE
				ItensNFEProduto itensNFE = new ItensNFEProduto (base.telosPb);
				itensNFE.FilterByNFEItem(nfe);

				// Carregando o relacionamento entre o item da NFE e os Item de estoque
				// que originaram esse item.
				RelacoesItensEstoquesItensNFE relItensEstNFE = new RelacoesItensEstoquesItensNFE (base.telosPb);
				relItensEstNFE.FilterByItemNFEOrigem(itensNFE);
				relItensEstNFE.LoadSet();

				ControleDocumentoEstoque cDocEst = new ControleDocumentoEstoque (base.telosPb);
				Hashtable documentosParaDeletar = new Hashtable();

				// Deletando os relacionamentos
				foreach (RelacaoItemEstoqueItemNFE relItemES in relItensEstNFE)
				{
					if (!documentosParaDeletar.ContainsKey(relItemES.ItemEstoqueDestino.Documento.AutoId))
					{
						documentosParaDeletar.Add(relItemES.ItemEstoqueDestino.Documento.AutoId, null);
					}
					relItemES.Delete();
				}

				// Invocando as procedures de estorno de documento de estoque
				// que irão atualizar o saldo físico e atualizar o custo médio
				foreach(int idDocEstoque in documentosParaDeletar.Keys)
				{
					cDocEst.EstornarDocumentoEstoque(idDocEstoque, 0, 0);
				}
			}
			catch(ExcecaoDocumentoNaoPodeSerEstornado e)
			{
				this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 4, e.Message );
				throw new Exception(this.Thread.Exception.FullDescription);
			}
			catch(Exception e)
			{
				this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 5, e.Message );
				throw new Exception(this.Thread.Exception.FullDescription);
			}
		}

		/// <summary>
		/// Returns the note's receivables as XML written by DataSet.WriteXml with schema, in a
		/// table "DocumentosReceber". The result is an empty string when the note does not exist or
		/// has no receivables.
		/// </summary>
		public string ObterDocumentosReceberNFS(int idNFS)
		{
			NotaFiscalSaida nfs = ObterNFS( idNFS );
			if (nfs == null)
				return "";

			DocumentosReceberNFS docsReceberNFS = new DocumentosReceberNFS ( base.telosPb );
			docsReceberNFS.FilterByNFSOrigem(nfs);
			docsReceberNFS.LoadSet();

			// Percorrendo os documentos a receber para gerar o xml que será retornado
			int count = docsReceberNFS.ObjectsCount;
			if (count > 0)
			{
				DataTable miDt = new DataTable("DocumentosReceber");
				miDt.Columns.Add( "ID", Type.GetType( "System.Int32" ));
				miDt.Columns.Add( "Ordem", Type.GetType( "System.Int32" ));
				miDt.Columns.Add( "Numero", Type.GetType( "System.String" ));
				miDt.Columns.Add( "DataVencto", Type.GetType( "System.String" ));
				miDt.Columns.Add( "Valor", Type.GetType( "System.Decimal" ));
				docsReceberNFS.MoveFirst();
				for (int i=0; i < count; i++)
				{
					DataRow miRw = miDt.NewRow();
					miRw.BeginEdit();
					miRw["ID"] = docsReceberNFS.CurrentObject.DocReceber.AutoId;
					// Ordem is the zero-based position in load order, not the installment number
					// in the document number. DataVencto is a short date string in the current
					// culture.
					miRw["Ordem"] = i;
					miRw["Numero"] = docsReceberNFS.CurrentObject.DocReceber.NumeroDocumento;
					miRw["DataVencto"] = docsReceberNFS.CurrentObject.DocReceber.DataVencimentoDocumento.ToShortDateString();
					miRw["Valor"] = docsReceberNFS.CurrentObject.DocReceber.ValorDocumentoReceber;
					miRw.EndEdit();
					miDt.Rows.Add(miRw);
					// Rows are read through the set's cursor, which is moved once per row up to
					// ObjectsCount.
					docsReceberNFS.MoveNext();
				}
				DataSet miDs = new  DataSet();
				miDs.Tables.Add( miDt );
				StringBuilder miSb;
				miSb = new StringBuilder (350);
				StringWriter stWrite;
				stWrite = new StringWriter (miSb);
				miDs.WriteXml( stWrite, XmlWriteMode.WriteSchema );
				return miSb.ToString();
			}
			return "";
		}

		/// <summary>
		/// Overload with tratarTransacao true.
		/// </summary>
		public bool GerarDocumentosReceberNFS(int idNota,
			int idAgenteRecebedor, int idTipoRecebimento, int idDataMedicao)
		{
            return GerarDocumentosReceberNFS(idNota, idAgenteRecebedor, idTipoRecebimento, idDataMedicao, true);
		}

		/// <summary>
		/// Overload with no measurement date (0) and its own transaction.
		/// </summary>
		public bool GerarDocumentosReceberNFS(int idNota,
			int idAgenteRecebedor, int idTipoRecebimento)
		{
			return GerarDocumentosReceberNFS(idNota,
				idAgenteRecebedor, idTipoRecebimento, 0, true);
		}

        /// <summary>
        /// Overload with no measurement date, for callers that manage the transaction themselves
        /// when passing false.
        /// </summary>
        public bool GerarDocumentosReceberNFS(int idNota,
            int idAgenteRecebedor, int idTipoRecebimento, bool tratarTransacao)
        {
            return GerarDocumentosReceberNFS(idNota,
                idAgenteRecebedor, idTipoRecebimento, 0, tratarTransacao);
        }

		/// <summary>
		/// Returns false without writing when the note is missing, cancelled, or its operation type
		/// has ContasReceber "N", or when receivables already exist, the agent or receipt type is
		/// unknown, or no status is described "Pendente". It first builds one receivable and one
		/// occurrence per installment of the payment condition in memory, computing due dates and
		/// amounts. Then, optionally inside a transaction, it saves each one with history, link,
		/// agent movements and pre-postings. A failure rolls back when it owns the transaction and
		/// rethrows.
		/// </summary>
		public bool GerarDocumentosReceberNFS(int idNota,
			int idAgenteRecebedor, int idTipoRecebimento, int idDataMedicao, bool tratarTransacao)
		{
			NotaFiscalSaida nfs = ObterNFS( idNota );
			if (nfs == null || nfs.Cancelada || nfs.TipoOperacaoNota.ContasReceber == "N")
				return false;

			decimal valorTotalDocumentos = 0;

			ControleConfiguracaoNotasFiscais confNotas;
			confNotas = new ControleConfiguracaoNotasFiscais ( base.telosPb );

			// Verificando se já nãpo existe documento para essa nota
			DocumentosReceberNFS docsReceberNFS = new DocumentosReceberNFS ( base.telosPb );
			docsReceberNFS.FilterByNFSOrigem(nfs);
			docsReceberNFS.LoadSet();
			// An existing receivable link means the note was already handled. Returning false here
			// stops a second set of receivables from being generated.
			if (docsReceberNFS.HasObjects)
				return false;

			AgenteRecebedor agRec = new AgenteRecebedor ( base.telosPb );
			agRec.AutoId = idAgenteRecebedor;
			if (!agRec.Exists())
				return false;

			TipoRecebimento tpRec = new TipoRecebimento ( base.telosPb );
			tpRec.AutoId = idTipoRecebimento;
			if (!tpRec.Exists())
				return false;

			CondicaoPagamento cpgm = nfs.CondicaoPagamentoNota;
			StatusDocumentosReceber sReceber = null;
			StatusDocumentosRecebidos sRecb = new StatusDocumentosRecebidos ( base.telosPb );
			sRecb.FilterByDescricao("Pendente");
			sRecb.LoadSet();
			if (sRecb.HasObjects)
				sReceber = sRecb.CurrentObject;
			else
				return false;
			// Documents are numbered from the note number plus a two-digit installment. Example:
			// note 123 with three installments gives "123/01", "123/02" and "123/03".
			string numDoc = nfs.Numero.ToString() + "/";
			ArrayList listaDocReceber = new ArrayList(12);
			ArrayList listaOcorrenciasDocReceber = new ArrayList(12);
			// Two cursors walk the installments: cpgm.ListaPacelas supplies percentages, and
			// listaParcelas supplies day offsets. Each advances one step per installment.
			cpgm.ListaPacelas.MoveFirst();
			int numDias;
			int parcCount = cpgm.ListaPacelas.ObjectsCount;

			// Calcula e gera as parcelas a partir das parcelas da condicao de pagto

			ParcelasCondicaoPagamento listaParcelas =
				new ParcelasCondicaoPagamento( base.telosPb );
			listaParcelas.FilterByCondicaoPgto(cpgm);
			listaParcelas.LoadSet();
			decimal valorDocumentosGerado = 0;
			decimal valorRomanesACalculado = 0;
			decimal valorRomanesCalculado = 0;

			// Apenas como base para os dias
			DateTime baseDataFatDias = nfs.DataFaturamento;
			// The due-date base falls back to the emission date when no billing date is set.
			if (baseDataFatDias == DateTime.MinValue)
				baseDataFatDias = nfs.DataEmissao;
			numDias = 0;
			for (int i=1 ; i <= parcCount; i++)
			{
				DocumentosReceber docNFS = new DocumentosReceber(base.telosPb);
				docNFS.CreateNew();
				// Criando as informacoes básicas do documento a Receber
				docNFS.NumeroDocumento = numDoc + i.ToString("D2");
				docNFS.Serie = nfs.Serie.Serie;
				docNFS.EmpresaDocumento = nfs.EmpresaNota.Codigo;
				docNFS.TipoDocumentoDocumento = nfs.MeioPagamentoNota;
				docNFS.ClienteDocumento = nfs.ClienteNota;
				docNFS.NaturezaDocumentosReceber = docNFS.ClienteDocumento.NaturezaCliente;
				docNFS.DataEmissao = nfs.DataEmissao;
				if (idDataMedicao > 0)
				{
					CronogramaMedicao dataMedicao = new CronogramaMedicao(base.telosPb);
					dataMedicao.AutoID = idDataMedicao;
					if (dataMedicao.Exists())
						docNFS.DataMedicao = dataMedicao;
				}
				if (nfs.AgenteComercialNota != null)
				{
					docNFS.AgenteComercialDocumento = nfs.AgenteComercialNota;
				}

				// Configura a data de vencimento do documento
				numDias = listaParcelas.CurrentObject.NumeroDias;
				if (!listaParcelas.IsAfterLast)
					listaParcelas.MoveNext();
				docNFS.DataVencimentoDocumento = baseDataFatDias.AddDays(numDias);
				// Verificando se o documento deve cair em dias úteis
				if (docNFS.ClienteDocumento.DiasUteisVencimento != 0)
				{
					Feriados feriados = new Feriados(base.telosPb);
					feriados.SelectDia();
					// Holidays are filtered by the month of the computed due date and kept only as
					// day numbers in the list below.
					feriados.FilterByMes(docNFS.DataVencimentoDocumento.Month);
					feriados.LoadSet();

					ArrayList dias = new ArrayList();
					foreach (Feriado feriado in feriados)
					{
						dias.Add(feriado.Dia);
					}

					short diasUteisNoMes = 0;

					DateTime ate = new DateTime(docNFS.DataVencimentoDocumento.Year, docNFS.DataVencimentoDocumento.Month, 1);

					// Checando os dias uteis que possuem no mês
					for (short dia = 1; dia <= docNFS.DataVencimentoDocumento.Day; dia ++)
					{
						// ArrayList.Contains compares boxed values, so the day is checked as a
						// short here and through the cast in the second loop.
						if (ate.DayOfWeek != DayOfWeek.Saturday && ate.DayOfWeek != DayOfWeek.Sunday && !dias.Contains(dia))
						{
							diasUteisNoMes ++;
						}
						ate = ate.AddDays(1D);
					}

					if (docNFS.ClienteDocumento.DiasUteisVencimento != diasUteisNoMes)
					{
						// Se os dias uteis cadastrados são menos que a data do vencimento, joga para o proximo mes
						if (docNFS.ClienteDocumento.DiasUteisVencimento < diasUteisNoMes )
							docNFS.DataVencimentoDocumento = docNFS.DataVencimentoDocumento.AddMonths(1);

						// Checa se tem data para jogar o vecimento
						ate = new DateTime(docNFS.DataVencimentoDocumento.Year, docNFS.DataVencimentoDocumento.Month, 1);
						// dia grows only on business days. When the loop ends, ate is one day past
						// the target business day, and the line after the loop steps back by one.
						// Example: N = 3 in a month starting on Monday, with no holidays, ends
						// with ate on Thursday, and the due date becomes Wednesday the 3rd.
						for (short dia = 1; dia <= docNFS.ClienteDocumento.DiasUteisVencimento; )
						{
							if (ate.DayOfWeek != DayOfWeek.Saturday && ate.DayOfWeek != DayOfWeek.Sunday && !dias.Contains((short)ate.Day))
							{
								dia ++;
							}
							ate = ate.AddDays(1D);
						}

						docNFS.DataVencimentoDocumento = ate.AddDays(-1D);
					}
				}
				else
				{
					// Verificando dias específicos de vencimento
					DiasVencimentosCliente cDias = new DiasVencimentosCliente(base.telosPb);
					cDias.FilterByClienteVencimento(docNFS.ClienteDocumento);
					cDias.SortByDiaVencimento();
					cDias.LoadSet();
					if (cDias.HasObjects)
					{
						// Verifica se é o ultimo dia orial valido para pagamento
						cDias.MoveLast();
						if (docNFS.DataVencimentoDocumento.Day > cDias.CurrentObject.DiaVencimento)
							// Nesse caso joga o dia para o mes que vem automaticamente
							docNFS.DataVencimentoDocumento = docNFS.DataVencimentoDocumento.AddMonths(1);

						// pega o primeiro dia válido de vencimento, e joga para ele
						// caso ele seja superior da data atual.
						cDias.MoveFirst();
						foreach (DiaVencimentoCliente cDiaVenc in cDias)
						{
							if (docNFS.DataVencimentoDocumento.Day < cDiaVenc.DiaVencimento)
							{
								docNFS.DataVencimentoDocumento =
									docNFS.DataVencimentoDocumento.AddDays(
									cDiaVenc.DiaVencimento - docNFS.DataVencimentoDocumento.Day);
								break;
							}
						}
					}
					// The weekday adjustment runs only on this branch and only for a positive
					// weekday code. ObterDiferencaDiasSemana gives the number of days forward;
					// zero leaves the date unchanged.
					if (docNFS.ClienteDocumento.DiaEspecialVencSemana > 0)
					{
						int diasParaSomar =
							ObterDiferencaDiasSemana(
							docNFS.DataVencimentoDocumento.DayOfWeek,
							docNFS.ClienteDocumento.DiaEspecialVencSemana);
						if (diasParaSomar > 0)
							docNFS.DataVencimentoDocumento =
								docNFS.DataVencimentoDocumento.AddDays(diasParaSomar);
					}
				}
				// Settlement date starts equal to the due date.
				docNFS.DataQuitacao = docNFS.DataVencimentoDocumento;

				decimal valorDocCalc = 0;
				decimal valorRomaneioCalc = 0;
				decimal valorRomaneioACalc = 0;
				// The last installment takes the remainder, so the documents add up exactly to the
				// note total. Example: total 100.00 with percentages 0.3333, 0.3333 and 0.3334
				// gives 33.33, 33.33 and 100.00 - 66.66 = 33.34. Commissions for the agent and the
				// coordinator are closed the same way.
				if (i == parcCount)
				{
					// Caso seja a última parcela faz o arredondamento total
					valorDocCalc = decimal.Round(nfs.ValorTotalNota - valorDocumentosGerado, 2);

					// existe alteração nos valores de comissões?
					valorRomaneioCalc = decimal.Round(nfs.ComissaoAgenteComercial - valorRomanesCalculado, 2);
					valorRomaneioACalc = decimal.Round(nfs.ComissaoCoordenador - valorRomanesACalculado, 2);
				}
				else
				{
					// Para o caso da parcela intermediária sempre arredonda
					valorDocCalc = decimal.Round(
						nfs.ValorTotalNota * cpgm.ListaPacelas.CurrentObject.Percentual, 2);
					valorRomaneioCalc = decimal.Round(
						nfs.ComissaoAgenteComercial * cpgm.ListaPacelas.CurrentObject.Percentual, 2);
					valorRomaneioACalc = decimal.Round(
						nfs.ComissaoCoordenador * cpgm.ListaPacelas.CurrentObject.Percentual, 2);
					// Only intermediate installments advance ListaPacelas. The last one does not
					// read a percentage.
					cpgm.ListaPacelas.MoveNext();
				}

				// Total de valores gerados e para comparar para as próximas parcelas.
				valorTotalDocumentos += valorDocCalc;

				docNFS.ValorDocumentoReceber = valorDocCalc;
				docNFS.TotalaReceber = valorDocCalc;
				docNFS.StatusDocumento = sReceber;

				// Valores gerados e a gerar
				valorDocumentosGerado += valorDocCalc;
				valorRomanesCalculado += valorRomaneioCalc;
				valorRomanesACalculado += valorRomaneioACalc;

				// Per-installment commission values are stored only for agents or coordinators
				// whose commission mode is "R" or "B". Mode "V" gets one current-account movement
				// instead, posted during saving.
				if (nfs.AgenteComercialNota != null && nfs.TipoOperacaoNota.Comissao == "S")
				{
                    if (nfs.AgenteComercialNota.ComissaoAgenteComercial == "R" ||
                        nfs.AgenteComercialNota.ComissaoAgenteComercial == "B")
					{
						docNFS.ValorComissaoAgenteComercial = valorRomaneioCalc;
						docNFS.MomentoGeracaoComissaoAgCom = nfs.AgenteComercialNota.ComissaoAgenteComercial;
					}

					if (nfs.AgenteComercialNota.Coordenador != null)
					{
						if (nfs.AgenteComercialNota.Coordenador.ComissaoAgenteComercial == "R" ||
							nfs.AgenteComercialNota.Coordenador.ComissaoAgenteComercial == "B")
						{
							docNFS.ValorComissaoCoordenador = valorRomaneioACalc;
							docNFS.MomentoGeracaoComissaoCoord = nfs.AgenteComercialNota.Coordenador.ComissaoAgenteComercial;
						}
					}
				}

				listaDocReceber.Add(docNFS);

				// Cria uma ocorrencia (do documento a receber)
				Ocorrencia ocorrenciaDoc = new Ocorrencia( base.telosPb );
				// One occurrence per document records today's date, the receiving agent and the
				// receipt type. It is linked to its document only after that document is saved,
				// using the same list index.
				ocorrenciaDoc.CreateNew();
				ocorrenciaDoc.DataOcorrencia = DateTime.Today;
				ocorrenciaDoc.AgenteRecebedorOcorrencia = agRec;
				ocorrenciaDoc.TipoRecebimentoOcorrencia = tpRec;
				listaOcorrenciasDocReceber.Add(ocorrenciaDoc);
			}

			// Carregando o responsável pela NFS
			Responsavel respRecebimento = new Responsavel (base.telosPb);
			// The note's TelosRgUs code must match a Responsavel, otherwise NullReferenceException
			// is thrown. This check comes before the transaction, so nothing has been saved yet.
			respRecebimento.Codigo = nfs.TelosRgUs;
			if (!respRecebimento.Exists())
				throw new NullReferenceException("Responsável pela NFS não existe");

			// Carregando configuração da empresa para preencher o valor contábil 
			// (totalizador de lançamentos do site) na apuração de resultados
			bool interfaceEstaAtiva =
				new ControleSistema(base.telosPb).InterfaceEstaAtiva("AR", "FS");

			// preLancValoresApuracao maps "account-center" keys to each pre-posting's share of the
			// document total; the last pre-posting gets the remainder. Example: total 1000 with
			// pre-postings 600 and 400 on a note of 1000 gives 600.00 and 1000 - 600 = 400. Two
			// pre-postings with the same key make Hashtable.Add throw.
			// preLancValoresApuracaoAtualizados accumulates what has already been posted per key.
			Hashtable preLancValoresApuracao = new Hashtable(5);
			Hashtable preLancValoresApuracaoAtualizados = new Hashtable(5);
			if (interfaceEstaAtiva)
			{
				decimal soma = 0;
				int contDocs = nfs.ListaLancamentosNFSApuracao.ObjectsCount;
				for (int i=0; i < contDocs; i ++)
				{
					string keyBusca = nfs.ListaLancamentosNFSApuracao[i].ContaApuracao.AutoId.ToString() + "-" + nfs.ListaLancamentosNFSApuracao[i].CentroApuracao.AutoId.ToString();
					if (i == contDocs-1)
					{
						preLancValoresApuracao.Add(keyBusca, valorTotalDocumentos - soma);
						continue;
					}
					// The share is proportional to the pre-posting value over the note total,
					// rounded to 2 places. A note total of zero would make this division fail.
					decimal valorAux = decimal.Round((valorTotalDocumentos * nfs.ListaLancamentosNFSApuracao[i].Valor) / nfs.ValorTotalNota, 2);
					preLancValoresApuracao.Add(keyBusca, valorAux);
					soma = soma + valorAux;
				}
			}

			// Tanto a inserçãodos documentos a receber a partir da NFS 
			//como a gravação da apuração desses documentos devem ser 
			//tratadas em transação.
			try
			{
                if (tratarTransacao)
				    base.telosPb.BeginTransaction();
				// Documents and occurrences are saved in the same order they were built, so index
				// i pairs each document with its occurrence.
				for (int i = 0; i < parcCount; i++)
				{
					DocumentosReceber documento = listaDocReceber[i] as DocumentosReceber;
					// Salva os documentos gerados
					documento.Update(true);

					// a ocorrencia referente a esses documentos a receber
					Ocorrencia ocorrenciaDoc =
						listaOcorrenciasDocReceber[i] as Ocorrencia;
					ocorrenciaDoc.DocumentosReceberOcorrencia = documento;
					ocorrenciaDoc.Update();

					HistoricoDocumentosReceber histDoc = new HistoricoDocumentosReceber ( base.telosPb );
					histDoc.DocumentoReceberHistorico = documento;
					histDoc.CreateNew();
					histDoc.DataHora = DateTime.Now;
					// The history text is cut to 350 characters before it is stored.
					string desc = "Documento gerado automaticamente a partir do lançamento da NFS " + nfs.Numero + " Série " + nfs.Serie.Serie + " do Cliente "+ nfs.ClienteNota.PessoaCliente.Nome;
					if (desc.Length > 350)
						histDoc.DescricaoHistorico = desc.Substring(0, 350);
					else
						histDoc.DescricaoHistorico = desc;
					histDoc.ResponsavelHistorico = respRecebimento;
					histDoc.Update();

					DocumentoReceberNFS docNFS = new DocumentoReceberNFS ( base.telosPb );
					docNFS.DocReceber = documento;
					docNFS.NFSOrigem = nfs;
					// The link row stores the whole note commissions, not the per-installment
					// amount stored on the document.
					docNFS.ValorComissaoAgenteComercial = nfs.ComissaoAgenteComercial;
					docNFS.ValorComissaoCoordenador = nfs.ComissaoCoordenador;
					docNFS.CreateNew();
					docNFS.Update();

					// Caso o A.C exista e a configuração deste esteja setada para gerar movimentos contabeis
					if (i == 0 && nfs.AgenteComercialNota != null && nfs.TipoOperacaoNota.Comissao == "S")
					{
                        // Agents paid at sale ("V") get one current-account movement for the whole
                        // commission, posted with the first installment.
                        if (nfs.AgenteComercialNota.ComissaoAgenteComercial == "V")
						{
							// Movimenta o caixa corrente do agente comercial
							ControleAgenteComercial cAgCom = new ControleAgenteComercial( base.telosPb );
							cAgCom.GerarMovimentoCCAgenteComercial(nfs.AgenteComercialNota,
								confNotas.ConfiguracaoNotasFiscaisEmpresaCorrente.TipoMovtoCCAgComDefault,
								nfs.ComissaoAgenteComercial, nfs.EKey,
								confNotas.ConfiguracaoNotasFiscaisEmpresaCorrente.HistoricoMovtoCCAgComDefault);
						}

						if (nfs.AgenteComercialNota.Coordenador != null)
						{
							if (nfs.AgenteComercialNota.Coordenador.ComissaoAgenteComercial == "V")
							{
								ControleAgenteComercial cAgCom =
									new ControleAgenteComercial( base.telosPb );
								cAgCom.GerarMovimentoCCAgenteComercial(nfs.AgenteComercialNota.Coordenador,
									confNotas.ConfiguracaoNotasFiscaisEmpresaCorrente.TipoMovtoCCAgComDefault,
									nfs.ComissaoCoordenador, nfs.EKey,
									confNotas.ConfiguracaoNotasFiscaisEmpresaCorrente.HistoricoMovtoCCAgComDefault);
							}
						}
					}

					// Each pre-posting is spread across the documents. An intermediate document
					// gets round(document value × pre-posting value / total) and accumulates that
					// per key. The last document gets the key's share minus what has accumulated.
					// Example: share 400 on total 1000 with documents 333.33, 333.33 and 333.34
					// gives 133.33, 133.33 and 400 - 266.66 = 133.34.
					if (interfaceEstaAtiva)
					{
						foreach (PreLancNFSApuracao preLanc in nfs.ListaLancamentosNFSApuracao)
						{
							string keyBusca = preLanc.ContaApuracao.AutoId.ToString() + "-" + preLanc.CentroApuracao.AutoId.ToString();
							decimal valor = 0;
							if (i == parcCount-1)
							{
								if (!preLancValoresApuracaoAtualizados.ContainsKey(keyBusca))
								{
									valor = (decimal)preLancValoresApuracao[keyBusca];
								}
								else
								{
									valor = (decimal)preLancValoresApuracao[keyBusca] - (decimal)preLancValoresApuracaoAtualizados[keyBusca];
								}
							}
							else
							{
								valor = decimal.Round((documento.TotalaReceber * preLanc.Valor) / valorTotalDocumentos, 2);
								if (preLancValoresApuracaoAtualizados.ContainsKey(keyBusca))
								{
									preLancValoresApuracaoAtualizados[keyBusca] = (decimal)preLancValoresApuracaoAtualizados[keyBusca] + valor;
								}
								else
								{
									preLancValoresApuracaoAtualizados.Add(keyBusca, valor);
								}
							}

							PreLancCRApuracao preLancRec = new PreLancCRApuracao(base.telosPb);
							preLancRec.CreateNew();
							preLancRec.ContaApuracao = preLanc.ContaApuracao;
							preLancRec.CentroApuracao = preLanc.CentroApuracao;
							preLancRec.DocumentoApuracao = documento;
							preLancRec.FiltroEmpresa = preLanc.FiltroEmpresa;
							preLancRec.Valor = valor;
							preLancRec.Historico = preLanc.Historico;
							preLancRec.Update();
						}
					}
				}
                if (tratarTransacao)
				    base.telosPb.Transaction.Commit();
			}
			catch(Exception e)
			{
                if (tratarTransacao)
				    base.telosPb.Transaction.RollBack();
				// After rolling back its own transaction the exception is rethrown unchanged,
				// without being wrapped in a package message.
				throw e;
			}
			return true;
		}

		/// <summary>
		/// Creates the payable for the note using the operation type's TipoDocCP. It is authorized
		/// by the session user, who must exist as a Responsavel or NullReferenceException is
		/// thrown. Every tax retained on the note is copied to the payable as an ImpostoRecebido.
		/// CompletarDocumento then adds the note link, the history entry and the pre-postings.
		/// </summary>
		public void GerarDocumentoPagarNFE ( NotaFiscalEntrada nfe )
		{
			TipoDocumento tipoDoc = nfe.TipoOperacaoNota.TipoDocCP;

			Responsavel respIncluiRec = new Responsavel ( base.telosPb );
			respIncluiRec.Codigo = this.Thread.Session.UserId;
			if (!respIncluiRec.Exists())
				throw new NullReferenceException("Responsavel");

			Documento doc = new Documento( base.telosPb );

			CriarDocumento(doc, nfe, tipoDoc, respIncluiRec, false);

			//***
			// Copiando os impostos que sofreram retenção na emição da NFE junto a lista de impostos descontados
			// Dessa forma ela não vai ser lançado, não vai sair do contas a pagar e será recolhido em guia
			//***
			foreach (ImpostoNFE impostoNFE in nfe.ImpostoDaNFE)
			{
				// Percentage, value and calculation base are copied field by field, and each row
				// is tied to the payable just saved.
				ImpostoRecebido impRecebido = new ImpostoRecebido ( base.telosPb );
				impRecebido.CreateNew();
				impRecebido.ImpostoFonte = impostoNFE.ImpostoNota;
				impRecebido.Percentual = impostoNFE.Percentual;
				impRecebido.Valor = impostoNFE.Valor;
				impRecebido.PercentualBaseCalculo = impostoNFE.PercentualBaseCalculo;
				impRecebido.ValorBaseCalculo = impostoNFE.ValorBaseCalculo;
				impRecebido.DocumentoRecebido = doc;
				impRecebido.Update();
			}

			CompletarDocumento(doc, nfe);
		}

		/// <summary>
		/// With frete true, the creditor is the transporter and the freight is taken out of
		/// ValorDocumento. This class calls it only with false. Example without freight: ValorTotal
		/// 1000 and retained taxes 50 give ValorDocumento 1050 and Total 1000.
		/// </summary>
		private void CriarDocumento ( Documento doc, NotaFiscalEntrada nfe, TipoDocumento tipoDoc, Responsavel resp, bool frete )
		{
			doc.CreateNew();
			doc.FiltroEmpresa = nfe.EmpresaNota.Codigo;
			if (frete)
				doc.CredorDocumento = nfe.TransportadorNota;
			else
				doc.CredorDocumento = nfe.Fornecedor;
			doc.TipoDocDocumento = tipoDoc;
			doc.NumeroDocumento = nfe.Numero.ToString();
			doc.Serie = nfe.Serie;
			doc.NaturezaDocumento = nfe.Fornecedor.NaturezaPadrao;
			doc.DataEmissao = nfe.DataEmissao;
			doc.DataRecebimentoDocto = nfe.DataRecebimento;
			if (!frete)
				doc.ValorDocumento = decimal.Add(nfe.ValorTotal , nfe.TotalImpostosRetidos);
			else
				doc.ValorDocumento = decimal.Subtract(decimal.Add(nfe.ValorTotal , nfe.TotalImpostosRetidos), nfe.ValorFrete);
			doc.Desconto = 0;
			// O documento a pagar gerado a partir da NFE deve ser feito com o valor total da nota
			// pois os créditos e débitos ja devem ser considerados em suas parcelas
			doc.Total = nfe.ValorTotal ;
			doc.CondicaoPgtoDocumento = nfe.CondicaoPagamentoNota;
			doc.Autorizantecompromisso = resp;
			ControleEmpresa cEmpresa = new ControleEmpresa( base.telosPb );
			ConfiguracoesNotasFiscais confNotasFiscais = new ConfiguracoesNotasFiscais ( base.telosPb );
			// Uses the current object of the current company's configuration. The observation is
			// copied unless CopiarObsCP is "N", and it is cut to 250 characters.
			confNotasFiscais.FilterByEmpresaConfiguracao(cEmpresa.EmpresaCorrente);
			confNotasFiscais.LoadSet();
			string obs = "";
			if (!confNotasFiscais.CurrentObject.CopiarObsCP.Equals("N"))
				obs = nfe.Observacao;
			if (obs.Length > 250)
				doc.ObsComplementar = obs.Substring(0, 250);
			else
				doc.ObsComplementar = obs;
			doc.Cancelado = false;

			// The document is saved here, so the retained-tax rows in GerarDocumentoPagarNFE can
			// reference a persisted document.
			doc.Update(true);
		}

		/// <summary>
		/// Runs after the payable is saved. It links the payable to the note, which is the link
		/// DesprocessarNotaFiscalEntrada looks for, records a history entry, and copies
		/// pre-postings when interface "AR"/"FE" is active.
		/// </summary>
		private void CompletarDocumento ( Documento doc, NotaFiscalEntrada nfe )
		{
			// Criando a referencia entre o ducumento a pagar e a NFE que o originou
			DocumentoPagarNFE docPagarNfe = new DocumentoPagarNFE ( base.telosPb );
			docPagarNfe.DocPagar = doc;
			docPagarNfe.NFEOrigem = nfe;
			docPagarNfe.CreateNew();
			docPagarNfe.Update();

			// Criando ocorrencia de geração automática a partir da NFE 

			string desc = "Documento gerado automaticamente a partir do lançamento da NFE " + nfe.Numero + " do Fornecedor " + nfe.Fornecedor.PessoaCredor.Nome;
			// History text is cut to 128 characters.
			if (desc.Length > 128)
				HistoricoDocumento.RegistrarOcorrencia( doc, desc.Substring(0, 128), base.telosPb);
			else
				HistoricoDocumento.RegistrarOcorrencia( doc, desc, base.telosPb);

			if (new ControleSistema(base.telosPb).InterfaceEstaAtiva("AR", "FE"))
			{
				// Carregar o preLancamento da apuração baseado na nota
				// percorrer a lista dos prelancamentos verificando se as contas das parcelas do pagamento
				// tem a mesma configuração das contas dos preLamcamentos, gerando assim pre lancamentos de contas a pagar na apuração
				// a partir do preLancamento
				//*****
				// Aqui checa se a data de emissão não é menor ou igual a data de bloqueio da apuração
				// Se for, lançar uma exceção bloqueando o usuário, pois ele nao vai ter configuração para destravar a apuração
				//*****
				ControleInformacaoImportacao cInfoImp = new ControleInformacaoImportacao ( base.telosPb );
				DateTime dataBloqueio = cInfoImp.obterDataBloqueio();
				// DateTime.MinValue means no blocking date is set. Otherwise an emission date on
				// or before the blocking date raises message 3. That happens after the payable and
				// link were already saved, so only a transaction held by the caller undoes them.
				if (dataBloqueio != DateTime.MinValue)
				{
					if (dataBloqueio >= nfe.DataEmissao)
					{
						this.Thread.Exception.Raise(PACOTE_MENSAGENS_ERRO, 3, "Data de emissão do documento é menor que a data de bloqueio da apuração. " +
							"Verifique com o responsável pela apuração um possível desbloqueio para que seja feito este lançamento.");
						throw new Exception(this.Thread.Exception.FullDescription);
					}
				}
				// The note's pre-postings are copied value for value to the single payable. Unlike
				// outgoing notes, no apportioning is needed.
				PreLancsNFEApuracao preLancNFE = new PreLancsNFEApuracao ( base.telosPb );
				preLancNFE.FilterByDocumentoApuracao(nfe);
				preLancNFE.LoadSet();

				foreach (PreLancNFEApuracao preLancItem in preLancNFE)
				{
					PreLancCPApuracao preLancItemGerado = new PreLancCPApuracao( base.telosPb );
					preLancItemGerado.CreateNew();
					preLancItemGerado.ContaApuracao = preLancItem.ContaApuracao;
					preLancItemGerado.CentroApuracao = preLancItem.CentroApuracao;
					preLancItemGerado.DocumentoApuracao = doc;
					preLancItemGerado.FiltroEmpresa = preLancItem.FiltroEmpresa;
					preLancItemGerado.Valor = preLancItem.Valor;
					preLancItemGerado.Historico = preLancItem.Historico;
					preLancItemGerado.Update();
				}
			}
		}

		/// <summary>
		/// Posts each quantity served by this item, from Corrida and from lot, through
		/// ControlesGerais.BaixadePedido. CancelarMovimentosProducao reverses these calls with
		/// negated quantities.
		/// </summary>
		public void GerarMovimentosProducao(ItemNFSProduto itemNFS)
		{
			decimal qtdAtendida = 0;

			foreach (AtendimentoCorrida itAtendida in itemNFS.AtendimentoDoItemCorrida)
			{
				qtdAtendida += itAtendida.QuantidadeAtendida;
			}
			foreach (AtendimentoLote itAtendidaLote in itemNFS.AtendimentosDoItemLote)
			{
				qtdAtendida += itAtendidaLote.QuantidadeAtendida;
			}
			// One ControlesGerais instance serves both the Corrida loop and the lot loop.
			ControlesGerais cGerais = new ControlesGerais(base.telosPb);
			foreach (AtendimentoCorrida itAtendida in itemNFS.AtendimentoDoItemCorrida)
			{
				cGerais.BaixadePedido(itAtendida.CorridaAtendimento, itAtendida.QuantidadeAtendida);
			}
			foreach (AtendimentoLote itAtendida in itemNFS.AtendimentosDoItemLote)
			{
				cGerais.BaixadePedido(itAtendida.LoteAtendimento, itAtendida.QuantidadeAtendida);
			}
		}

		/// <summary>
		/// For every product item, reverses each served quantity by calling BaixadePedido with the
		/// negated amount, then deletes that item's service records.
		/// </summary>
		public void CancelarMovimentosProducao(NotaFiscalSaida nfs)
		{
			ControlesGerais cGerais = new ControlesGerais(base.telosPb);
			foreach (ItemNFSProduto itemNFS in nfs.NotaFiscalDoItem)
			{
				foreach (AtendimentoCorrida itAtendida in itemNFS.AtendimentoDoItemCorrida)
				{
					cGerais.BaixadePedido(itAtendida.CorridaAtendimento, -itAtendida.QuantidadeAtendida);
				}
				foreach (AtendimentoLote itAtendida in itemNFS.AtendimentosDoItemLote)
				{
					cGerais.BaixadePedido(itAtendida.LoteAtendimento, -itAtendida.QuantidadeAtendida);
				}
				// Deletion comes after the loops because both loops read these sets.
				itemNFS.AtendimentoDoItemCorrida.DeleteSet(false);
				itemNFS.AtendimentosDoItemLote.DeleteSet(false);
			}
		}

		/// <summary>
		/// Esse método retorna a quantidade de dias que falta 
		/// do dia da semana passado como parâmetro `diaSemanaBase´ 
		/// para chegar até o dia desejado `diaSemanaAlvo´.
		/// Exemplo: caso `diaSemanaBase´ seja SEGUNDA e `diaSemanaAlvo´ 
		/// seja TERÇA, o retorno será 1, pois falta um dia da segunda 
		/// para chegar na terça.
		/// </summary>
		/// <param name="diaSemanaBase">Dia da semana usado no cálculo da diferença.</param>
		/// <param name="diaSemanaAlvo">Dia da semana no qual se deseja chegar.</param>
		public int ObterDiferencaDiasSemana(DayOfWeek diaSemanaBase, int diaSemanaAlvo)
		{
			// The base day is compared as an int, Monday 1 to Friday 5. Saturday, Sunday and any
			// target outside Monday–Friday fall to the default 0. For weekdays the result equals
			// (target - base + 7) mod 7. Example: Thursday to Tuesday is (2 - 4 + 7) mod 7 = 5,
			// matching the table.
			switch ((int)diaSemanaBase)
			{
				case 1: //SEGUNDA
					// The target is cast to DayOfWeek, so the client's stored code follows that
					// numbering. GerarDocumentosReceberNFS calls this only for codes above zero.
					switch ((DayOfWeek)diaSemanaAlvo)
					{
						case DayOfWeek.Monday: //SEGUNDA
							{
								return 0;
							}
						case DayOfWeek.Tuesday: //TERÇA
							{
								return 1;
							}
						case DayOfWeek.Wednesday: //QUARTA
							{
								return 2;
							}
						case DayOfWeek.Thursday: //QUINTA
							{
								return 3;
							}
						case DayOfWeek.Friday: //SEXTA
							{
								return 4;
							}
						default:
							return 0;
					}
				case 2: //TERÇA
					switch ((DayOfWeek)diaSemanaAlvo)
					{
						case DayOfWeek.Monday: //SEGUNDA
							{
								return 6;
							}
						case DayOfWeek.Tuesday: //TERÇA
							{
								return 0;
							}
						case DayOfWeek.Wednesday: //QUARTA
							{
								return 1;
							}
						case DayOfWeek.Thursday: //QUINTA
							{
								return 2;
							}
						case DayOfWeek.Friday: //SEXTA
							{
								return 3;
							}
						default:
							return 0;
					}
				case 3: //QUARTA
					switch ((DayOfWeek)diaSemanaAlvo)
					{
						case DayOfWeek.Monday: //SEGUNDA
							{
								return 5;
							}
						case DayOfWeek.Tuesday: //TERÇA
							{
								return 6;
							}
						case DayOfWeek.Wednesday: //QUARTA
							{
								return 0;
							}
						case DayOfWeek.Thursday: //QUINTA
							{
								return 1;
							}
						case DayOfWeek.Friday: //SEXTA
							{
								return 2;
							}
						default:
							return 0;
					}
				case 4: //QUINTA
					switch ((DayOfWeek)diaSemanaAlvo)
					{
						case DayOfWeek.Monday: //SEGUNDA
							{
								return 4;
							}
						case DayOfWeek.Tuesday: //TERÇA
							{
								return 5;
							}
						case DayOfWeek.Wednesday: //QUARTA
							{
								return 6;
							}
						case DayOfWeek.Thursday: //QUINTA
							{
								return 0;
							}
						case DayOfWeek.Friday: //SEXTA
							{
								return 1;
							}
						default:
							return 0;
					}
				case 5: //SEXTA
					switch ((DayOfWeek)diaSemanaAlvo)
					{
						case DayOfWeek.Monday: //SEGUNDA
							{
								return 3;
							}
						case DayOfWeek.Tuesday: //TERÇA
							{
								return 4;
							}
						case DayOfWeek.Wednesday: //QUARTA
							{
								return 5;
							}
						case DayOfWeek.Thursday: //QUINTA
							{
								return 6;
							}
						case DayOfWeek.Friday: //SEXTA
							{
								return 0;
							}
						default:
							return 0;
					}
				default:
					return 0;
			}
		}

		/// <summary>
		/// Returns the sum of the note's receivable values. -1 means the note was not found or has
		/// no receivables, which keeps those cases apart from a real sum of 0.
		/// </summary>
		public decimal VerificaValorDocumentosReceberNota(int idNota)
		{
			NotaFiscalSaida nfs = ObterNFS( idNota );
			if (nfs == null)
				return -1.0m;
			DocumentosReceberNFS docsReceberNFS = new DocumentosReceberNFS ( base.telosPb );
			docsReceberNFS.FilterByNFSOrigem(nfs);
			docsReceberNFS.LoadSet();
			int count = docsReceberNFS.ObjectsCount;
			if (count > 0)
			{
				decimal soma = 0;
				docsReceberNFS.MoveFirst();
				for (int i=0; i < count; i++)
				{
					soma += docsReceberNFS.CurrentObject.DocReceber.ValorDocumentoReceber;
					docsReceberNFS.MoveNext();
				}
				return soma;
			}
			return -1.0m;
		}

		/// <summary>
		/// Adds the billed quantity to the order item. When the new total reaches QtdFaturada, the
		/// situation becomes "E"; otherwise the given situation is stored. Example: QtdFaturada 10,
		/// already 6, plus 4 gives 10 and "E". Unlike the service version, the stored total is not
		/// capped. A missing item throws NullReferenceException.
		/// </summary>
		public void AtualizaSituacaoFaturamentoItemPedidoProduto(int idItemPedidoProduto,
			string situacao, decimal qtdFaturada)
		{
            ItemPedidoProduto itemPedido = new ItemPedidoProduto(base.telosPb);
            itemPedido.AutoID = idItemPedidoProduto;
            if (!itemPedido.Exists())
				throw new NullReferenceException();
            decimal novaQtdFaturar = itemPedido.QuantidadeFaturadaNF + qtdFaturada;
            itemPedido.Edit();
            // "E" is chosen from the total including this call, so a partial billing that exactly
            // completes the item closes it.
            if (novaQtdFaturar >= itemPedido.QtdFaturada)
                itemPedido.SituacaoFaturamentoItemPedido = "E";
            else
                itemPedido.SituacaoFaturamentoItemPedido = situacao;
            itemPedido.QuantidadeFaturadaNF = novaQtdFaturar;
            itemPedido.Update(true);
		}

		/// <summary>
		/// Same rule as for products, but once the total reaches QtdFaturada the stored quantity is
		/// capped at it. Example: QtdFaturada 10, already 6, plus 5 stores 10 with "E".
		/// </summary>
		public void AtualizaSituacaoFaturamentoItemPedidoServico(int idItemPedidoServico,
			string situacao, decimal qtdFaturada)
		{
			ItemPedidoServico itemPedido = new ItemPedidoServico(base.telosPb);
            itemPedido.AutoID = idItemPedidoServico;
            if (!itemPedido.Exists())
				throw new NullReferenceException();
            decimal novaQtdFaturar = itemPedido.QuantidadeFaturadaNF + qtdFaturada;
            itemPedido.Edit();
			if (novaQtdFaturar >= itemPedido.QtdFaturada)
			{
				itemPedido.SituacaoFaturamentoItemPedido = "E";
				itemPedido.QuantidadeFaturadaNF = itemPedido.QtdFaturada;
			}
			else
			{
				itemPedido.SituacaoFaturamentoItemPedido = situacao;
				itemPedido.QuantidadeFaturadaNF = novaQtdFaturar;
			}
            itemPedido.Update(true);
		}

		/// <summary>
		/// Billing direction: adds the note quantities to the order items without changing their
		/// situation.
		/// </summary>
		public void AtualizaSituacaoFaturamentoItensPedidos(int idNota)
		{
			AtualizaSituacaoFaturamentoItensPedidos(idNota, false);
		}

		/// <summary>
		/// Walks product and service items sorted by originating order. In billing it adds each
		/// quantity to the order item; in cancellation it subtracts it and resets the situation to
		/// "P". Order items that no longer exist are skipped. Finally every order linked to the
		/// note is marked not billed. A missing note throws NullReferenceException.
		/// </summary>
		public void AtualizaSituacaoFaturamentoItensPedidos(int idNota, bool cancelamentoNota)
		{
			NotaFiscalSaida nfs = ObterNFS( idNota );
			if (nfs == null)
				throw new NullReferenceException();

			ItensNFSProduto itensProduto = new ItensNFSProduto (base.telosPb);
			itensProduto.FilterByNFSItem(nfs);
			itensProduto.SortByPedidoOrigem();
			itensProduto.LoadSet();
			int count = itensProduto.ObjectsCount;
			if (count > 0)
			{
				for (int i=0; i < count; i++)
				{
					// Product items with no originating order item (zero or less) are skipped.
					// Service items below go straight to the Exists check instead.
					if (itensProduto[i].ItemPedidoOrigem > 0)
					{
						ItemPedidoProduto itemPedido = new ItemPedidoProduto (base.telosPb);
						// ItemPedidoOrigem is converted with Convert.ToInt32 before being used as
						// the key.
						itemPedido.AutoID = Convert.ToInt32(itensProduto[i].ItemPedidoOrigem);
						if (itemPedido.Exists())
						{
							itemPedido.Edit();
							if (!cancelamentoNota)
							{
								itemPedido.QuantidadeFaturadaNF += itensProduto[i].Quantidade;
							}
							else
							{
								itemPedido.SituacaoFaturamentoItemPedido = "P";
								itemPedido.QuantidadeFaturadaNF -= itensProduto[i].Quantidade;
							}
							itemPedido.Update();
						}
					}
				}
			}

			ItensNFSServico itensServico = new ItensNFSServico (base.telosPb);
			itensServico.FilterByNFSItem(nfs);
			itensServico.SortByPedidoOrigem();
			itensServico.LoadSet();
			count = itensServico.ObjectsCount;
			if (count > 0)
			{
				for (int i=0; i < count; i++)
				{
					ItemPedidoServico itemPedido = new ItemPedidoServico (base.telosPb);
					itemPedido.AutoID = Convert.ToInt32(itensServico[i].ItemPedidoOrigem);
					if (itemPedido.Exists())
					{
						itemPedido.Edit();
						if (!cancelamentoNota)
						{
							itemPedido.QuantidadeFaturadaNF += itensServico[i].Quantidade;
						}
						else
						{
							itemPedido.SituacaoFaturamentoItemPedido = "P";
							itemPedido.QuantidadeFaturadaNF -= itensServico[i].Quantidade;
						}
						itemPedido.Update();
					}
				}
			}

			// Precisamos recarregar os pedidos devido as alterações de status dos Itens
			PedidosNotaFiscalSaida ped = new PedidosNotaFiscalSaida(base.telosPb);
			ped.FilterByNFS(nfs);
			ped.LoadSet();

			// Percorrendo os pedidos
			foreach (PedidoNotaFiscalSaida pedido in ped)
			{
				pedido.PedidoFaturado.Edit();
				pedido.PedidoFaturado.Faturado = false;
				pedido.PedidoFaturado.Update();
			}
		}

		/// <summary>
		/// Creates current-account movements for the note's commercial agent and its coordinator,
		/// each only when its commission mode is "V". Each movement takes the next sequential
		/// number for its agent, the configured default movement type, the emission date, the note
		/// EKey as document number, the commission rounded to 2 places, and a history of the
		/// default text followed by " - " and the EKey. An unknown note id throws.
		/// </summary>
		public void GerarMovimentosCCAgenteComercial(int idNota)
		{
			NotaFiscalSaida nfs = ObterNFS( idNota );
			if (nfs == null)
				throw new NullReferenceException("NotaFiscalSaida - AutoID: " + idNota.ToString());

			ControleConfiguracaoNotasFiscais confNotas;
			confNotas = new ControleConfiguracaoNotasFiscais ( base.telosPb );

			if (nfs.AgenteComercialNota.ComissaoAgenteComercial == "V")
			{
				string numDocto = nfs.EKey;
				// Criando o movimento do pagamento do AC
				MovimentoCCAgenteComercial movCCAgenteComercial =
					new MovimentoCCAgenteComercial(base.telosPb);
				movCCAgenteComercial.CreateNew();
				movCCAgenteComercial.Sequencial =
					new ControleAgenteComercial( base.telosPb ).ObterProximoSequencialMovimentoCC(
					nfs.AgenteComercialNota.AutoId);
				movCCAgenteComercial.AgenteComercialMovimento = nfs.AgenteComercialNota;
				movCCAgenteComercial.TipoDoMovimento = confNotas.ConfiguracaoNotasFiscaisEmpresaCorrente.TipoMovtoCCAgComDefault;
				movCCAgenteComercial.DataDocumento = nfs.DataEmissao;
				movCCAgenteComercial.NumDocumento = numDocto;
				movCCAgenteComercial.Valor = decimal.Round(nfs.ComissaoAgenteComercial, 2);
				movCCAgenteComercial.Historico =
					confNotas.ConfiguracaoNotasFiscaisEmpresaCorrente.HistoricoMovtoCCAgComDefault + " - " + numDocto;
				movCCAgenteComercial.Update();
			}
			// The coordinator movement is independent of the agent's mode: an agent with "R" and a
			// coordinator with "V" still give one coordinator movement.
			if (nfs.AgenteComercialNota.Coordenador != null && nfs.AgenteComercialNota.Coordenador.ComissaoAgenteComercial == "V")
			{
				string numDocto = nfs.EKey;
				// Criando o movimento do pagamento do AC
				MovimentoCCAgenteComercial movCCAgenteComercialCoord =
					new MovimentoCCAgenteComercial(base.telosPb);
				movCCAgenteComercialCoord.CreateNew();
				movCCAgenteComercialCoord.Sequencial =
					new ControleAgenteComercial( base.telosPb ).ObterProximoSequencialMovimentoCC(
					nfs.AgenteComercialNota.Coordenador.AutoId);
				movCCAgenteComercialCoord.AgenteComercialMovimento = nfs.AgenteComercialNota.Coordenador;
				movCCAgenteComercialCoord.TipoDoMovimento = confNotas.ConfiguracaoNotasFiscaisEmpresaCorrente.TipoMovtoCCAgComDefault;
				movCCAgenteComercialCoord.DataDocumento = nfs.DataEmissao;
				movCCAgenteComercialCoord.NumDocumento = numDocto;
				movCCAgenteComercialCoord.Valor = decimal.Round(nfs.ComissaoCoordenador, 2);
				movCCAgenteComercialCoord.Historico =
					confNotas.ConfiguracaoNotasFiscaisEmpresaCorrente.HistoricoMovtoCCAgComDefault + " - " + numDocto;
				movCCAgenteComercialCoord.Update();

			}
		}

		/// <summary>
		/// Unlike the note-based overload, always creates the agent movement, plus a coordinator
		/// movement when a coordinator exists, whatever the commission modes. Both values are
		/// rounded to 2 places and use the given date and document number.
		/// </summary>
		public void GerarMovimentosCCAgenteComercial(AgenteComercial ac, string numDocto,
			DateTime data, decimal valorAC, decimal valorCoord)
		{
			ControleConfiguracaoNotasFiscais confNotas;
			confNotas = new ControleConfiguracaoNotasFiscais ( base.telosPb );

			// The id is captured before the agent object is passed to
			// ObterProximoSequencialMovimentoCC, and the agent is reloaded from it afterwards. The
			// agent assigned, and the coordinator read below, come from that reload.
			int acId = ac.AutoId;
			// Criando o movimento do pagamento do AC
			MovimentoCCAgenteComercial movCCAgenteComercial =
				new MovimentoCCAgenteComercial(base.telosPb);
			movCCAgenteComercial.CreateNew();
			movCCAgenteComercial.Sequencial =
				new ControleAgenteComercial( base.telosPb ).ObterProximoSequencialMovimentoCC(ac);
			ac.Load(acId);
			movCCAgenteComercial.AgenteComercialMovimento = ac;
			movCCAgenteComercial.TipoDoMovimento = confNotas.ConfiguracaoNotasFiscaisEmpresaCorrente.TipoMovtoCCAgComDefault;
			movCCAgenteComercial.DataDocumento = data;
			movCCAgenteComercial.NumDocumento = numDocto;
			movCCAgenteComercial.Valor = decimal.Round(valorAC, 2);
			movCCAgenteComercial.Historico =
				confNotas.ConfiguracaoNotasFiscaisEmpresaCorrente.HistoricoMovtoCCAgComDefault + " - " + numDocto;
			movCCAgenteComercial.Update();
			if (ac.Coordenador != null)
			{
				movCCAgenteComercial = new MovimentoCCAgenteComercial(base.telosPb);
				movCCAgenteComercial.CreateNew();
				movCCAgenteComercial.Sequencial =
					new ControleAgenteComercial( base.telosPb ).ObterProximoSequencialMovimentoCC(ac.Coordenador);
				movCCAgenteComercial.AgenteComercialMovimento = ac.Coordenador;
				movCCAgenteComercial.TipoDoMovimento = confNotas.ConfiguracaoNotasFiscaisEmpresaCorrente.TipoMovtoCCAgComDefault;
				movCCAgenteComercial.DataDocumento = data;
				movCCAgenteComercial.NumDocumento = numDocto;
				movCCAgenteComercial.Valor = decimal.Round(valorCoord, 2);
				movCCAgenteComercial.Historico =
					confNotas.ConfiguracaoNotasFiscaisEmpresaCorrente.HistoricoMovtoCCAgComDefault + " - " + numDocto;
				movCCAgenteComercial.Update();

			}
		}

		#region Métodos Notas Fiscais de Entrada
		/// <summary>
		/// Default overload: stock is affected when the operation type allows it.
		/// </summary>
		public void ProcessarNotaFiscalEntrada(NotaFiscalEntrada nfe)
		{
			ProcessarNotaFiscalEntrada(nfe, true);
		}

		/// <summary>
		/// Requires a persisted note not already "P". The order matters: stock is reversed and then
		/// regenerated, the payable is created when ContasPagar is "S", purchase orders are
		/// deducted, and the status becomes "P" last. No transaction is opened here, so a caller
		/// that needs all-or-nothing must wrap the call.
		/// </summary>
		public void ProcessarNotaFiscalEntrada(NotaFiscalEntrada nfe, bool afetaEstoque)
		{
			// Processamento da Nota Fiscal de Entrada
			
			// Verifica se a Nota Fiscal está persistida (salva)
			if ( !nfe.IsPersistent )
			{
				// Nota Fiscal sem dados.. Não é possível processar
				this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 2 );
				// Message 2 is raised for a note that is not persisted, so nothing has been saved
				// for it to act on.
				throw new Exception( this.Thread.Exception.FullDescription );
			}

			// Verifica se a nota fiscal já foi processada
			if ( nfe.StatusNota == "P" )
			{
				// A Nota já foi processada.. Erro!
				this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 1 );
				// Message 1 is raised for an already processed note, which stops a second payable
				// and a second deduction of the orders. DesprocessarNotaFiscalEntrada must run
				// first, setting status "L".
				throw new Exception( this.Thread.Exception.FullDescription );
			}

			if (afetaEstoque && nfe.TipoOperacaoNota.AlteraEstoque == "S")
			{
				// Reversing first removes movements left by any earlier processing, so
				// regeneration does not double the stock.
				EstornarMovimentacaoEstoque(nfe);
				GerarMovimentacaoNFE(nfe);
			}

			if (nfe.TipoOperacaoNota.ContasPagar == "S")
			{
				// Gerando o documento a pagar para dar entradas no débito a fornecedor
				GerarDocumentoPagarNFE(nfe);
			}

			// Atualizando Ordem de compra
			AbaterOrdemCompra(nfe);

			// Todos os itens foram gravados corretamente
			nfe.Edit();
			// Status "P" is the marker that both this method and DesprocessarNotaFiscalEntrada
			// rely on.
			nfe.StatusNota = "P";
			nfe.Update(true);
		}

		/// <summary>
		/// Returns the unit price of the first incoming product item for the material after sorting
		/// by AutoID with the flag true. The result is 0 when the material id does not exist or the
		/// material has no such items.
		/// </summary>
		public decimal ObterPrecodeCompra(int idItem)
		{
			decimal ret = 0;

			ItensNFEProduto iNfe = new ItensNFEProduto( base.telosPb );
			Material m = new Material( base.telosPb );
			if ( m.Exists( idItem ) )
			{
				iNfe.FilterByMaterialItem( m );
				iNfe.SortByAutoID( true );
				iNfe.LoadSet();
				if ( iNfe.ObjectsCount > 0 )
				{
					ret = iNfe.CurrentObject.ValorUnitario;
				}
			}
			return ret;
		}

		/// <summary>
		/// Builds a caption listing each distinct fiscal classification of the product items once,
		/// in item order, and always ends with a space. Example: items with codes 1, 1 and 2 give
		/// "Classif.Fiscais - Cod. 1: … - Cod. 2: … ". A note without items returns " ".
		/// </summary>
		public string GerarTabelaClassificacoesFiscaisNota( NotaFiscalEntrada nfe )
		{
			string ret = "";
			if ( nfe.ItensNotaFiscalEntrada.HasObjects )
			{
				ret = "Classif.Fiscais";
				Hashtable cf = new Hashtable( nfe.ItensNotaFiscalEntrada.ObjectsCount );
				foreach( ItemNFEProduto item in nfe.ItensNotaFiscalEntrada )
				{
					if ( !cf.ContainsKey( item.ClassificacaoFiscalItem.Codigo ) )
					{
						cf.Add( item.ClassificacaoFiscalItem.Codigo, "" );
						ret += " - Cod. " + item.ClassificacaoFiscalItem.Codigo
							+ ": " + item.ClassificacaoFiscalItem.CodigoFiscal + " " + item.ClassificacaoFiscalItem.Descricao;
					}
				}
			}
			return ret + " ";
		}

		/// <summary>
		/// Same caption for outgoing notes, with the heading "Classificações Fiscais" and the items
		/// of NotaFiscalDoItem.
		/// </summary>
		public string GerarTabelaClassificacoesFiscaisNota( NotaFiscalSaida nfs )
		{
			string ret = "";
			if ( nfs.NotaFiscalDoItem.HasObjects )
			{
				ret = "Classificações Fiscais";
				Hashtable cf = new Hashtable( nfs.NotaFiscalDoItem.ObjectsCount );
				foreach ( ItemNFSProduto item in nfs.NotaFiscalDoItem )
				{
					if ( !cf.ContainsKey( item.ClassificacaoFiscalItem.Codigo ) )
					{
						cf.Add( item.ClassificacaoFiscalItem.Codigo, "" );
						ret += " - Cod. " + item.ClassificacaoFiscalItem.Codigo
							+ ": " + item.ClassificacaoFiscalItem.CodigoFiscal + " " + item.ClassificacaoFiscalItem.Descricao;
					}
				}
			}
			return ret + " ";
		}

		/// <summary>
		/// Lists incoming notes filtered by the optional keys DataInicial, DataFinal, NumeroInicial
		/// and NumeroFinal, sorted by number. A missing key leaves DateTime.MinValue or 0, which
		/// means no bound, so 0 cannot be used as a number limit. Values are converted with
		/// Convert, and an unparsable value throws.
		/// </summary>
		public DataSet ObterNotasFiscais( TelosHashTable filtros )
		{
			DateTime dataIni = DateTime.MinValue;
			DateTime dataFim = DateTime.MinValue;
			int numeroIni = 0;
			int numeroFim = 0;

			if ( filtros.Contains( "DataInicial" ) )
				dataIni = Convert.ToDateTime( filtros["DataInicial"] );

			if ( filtros.Contains( "DataFinal" ) )
				dataFim = Convert.ToDateTime( filtros["DataFinal"] );

			if ( filtros.Contains( "NumeroInicial" ) )
				numeroIni = Convert.ToInt32( filtros["NumeroInicial"] );

			if ( filtros.Contains( "NumeroFinal" ) )
				numeroFim = Convert.ToInt32( filtros["NumeroFinal"] );

			NotasFiscaisEntrada nfs = new NotasFiscaisEntrada( base.telosPb );
			
			if ( dataIni != DateTime.MinValue )
				nfs.FilterByDataEmissao( ">=" , dataIni );

			if ( dataFim != DateTime.MinValue )
				nfs.FilterByDataEmissao( "<=" , dataFim );

			if ( numeroIni != 0 )
				nfs.FilterByNumero(">=", numeroIni);

			if ( numeroFim != 0 )
				nfs.FilterByNumero("<=", numeroFim);

			nfs.SortByNumero();
			nfs.LoadSet();

			DataTable nfsDt = new DataTable ();
			nfsDt.Columns.Add("Número", Type.GetType("System.Int32"));
			nfsDt.Columns.Add("Série", Type.GetType("System.String"));
			nfsDt.Columns.Add("Data Emissão", Type.GetType("System.String"));
			nfsDt.Columns.Add("Fornecedor", Type.GetType("System.String"));
			nfsDt.Columns.Add("Valor Total", Type.GetType("System.Decimal"));
			nfsDt.Columns.Add("AutoId", Type.GetType("System.Int32"));

			foreach (NotaFiscalEntrada nfe in nfs)
			{
				DataRow nfsDr = nfsDt.NewRow();
				nfsDr["Número"] =nfe.Numero;
				nfsDr["Série"] = nfe.Serie;
				nfsDr["Data Emissão"] = nfe.DataEmissao.ToShortDateString();
				nfsDr["Fornecedor"] = nfe.Fornecedor.PsFormat();
				// Total is rounded to 2 places, and the date is formatted as a short date string
				// for display.
				nfsDr["Valor Total"] = Decimal.Round(nfe.ValorTotal ,2);
				nfsDr["AutoId"] = nfe.AutoID;
				nfsDt.Rows.Add(nfsDr);
			}

			DataSet retorno = new DataSet ();
			retorno.Tables.Add(nfsDt);
			return retorno;
		}

		/// <summary>
		/// Copies a print model into a new one with the given code and description for the
		/// session's current company, then copies every field position. It runs in its own
		/// transaction. Any exception rolls back and returns false, so the caller gets no reason.
		/// </summary>
		public bool DuplicarModeloNotaFiscal(int parModeloOrigem, string parCodigo, string parDescricao )
		{
			base.telosPb.BeginTransaction();
			try
			{
				ModeloImpressaoNF modeloNovo = new ModeloImpressaoNF( base.telosPb );
				ModeloImpressaoNF modeloOrigem = new ModeloImpressaoNF(base.telosPb);
				
				modeloOrigem.Load(parModeloOrigem);

				PosicoesCampoNotaFiscal pcnfModeloOrigem = new PosicoesCampoNotaFiscal( base.telosPb );
				PosicaoCampoNotaFiscal pcnfModeloNovo = new PosicaoCampoNotaFiscal( base.telosPb );


				pcnfModeloOrigem.FilterByModeloImpressaoCampo(modeloOrigem);
				pcnfModeloOrigem.LoadSet();

				modeloNovo.CreateNew();
				modeloNovo.Codigo = parCodigo;
				modeloNovo.Descricao = parDescricao;
				modeloNovo.FiltroEmpresaModelo =
					this.Thread.Session.CustomValue["EmpresaCorrente"].ToString();
				modeloNovo.TamanhoFonte = modeloOrigem.TamanhoFonte;
				modeloNovo.TipoNota = modeloOrigem.TipoNota;
				modeloNovo.Update( true );

				foreach (PosicaoCampoNotaFiscal posicaOrigem in pcnfModeloOrigem)
				{
					// One PosicaoCampoNotaFiscal instance is reused, and CreateNew starts a new
					// row on each pass.
					pcnfModeloNovo.CreateNew();
					pcnfModeloNovo.ModeloImpressaoCampo = modeloNovo;
					pcnfModeloNovo.Campo = posicaOrigem.Campo;
					// Only positive line and column positions are copied. Zero or negative ones
					// keep whatever the new row gets from CreateNew.
					if (posicaOrigem.LF > 0)
						pcnfModeloNovo.LF = posicaOrigem.LF;
					if (posicaOrigem.LI > 0)
						pcnfModeloNovo.LI = posicaOrigem.LI;
					if (posicaOrigem.CI > 0)
						pcnfModeloNovo.CI = posicaOrigem.CI;
					if (posicaOrigem.CF > 0)
						pcnfModeloNovo.CF = posicaOrigem.CF;
					pcnfModeloNovo.Update();
				}
				base.telosPb.Transaction.Commit();
				return true;
			}
			catch
			{
				base.telosPb.Transaction.RollBack();
				return false;
			}
		}

		/// <summary>
		/// Lists creditors filtered by the optional keys DataInicial and DataFinal (applied to
		/// registration date), NumeroInicial and NumeroFinal (applied to code), and Categoria. Zero
		/// or MinValue means no bound, the same as in ObterNotasFiscais.
		/// </summary>
		public DataSet ObterCredores( TelosHashTable filtros )
		{
			DateTime dataIni = DateTime.MinValue;
			DateTime dataFim = DateTime.MinValue;
			int numeroIni = 0;
			int numeroFim = 0;
			int idCategoria = 0;

			if ( filtros.Contains( "DataInicial" ) )
				dataIni = Convert.ToDateTime( filtros["DataInicial"] );

			if ( filtros.Contains( "DataFinal" ) )
				dataFim = Convert.ToDateTime( filtros["DataFinal"] );

			if ( filtros.Contains( "NumeroInicial" ) )
				numeroIni = Convert.ToInt32( filtros["NumeroInicial"] );

			if ( filtros.Contains( "NumeroFinal" ) )
				numeroFim = Convert.ToInt32( filtros["NumeroFinal"] );

			if ( filtros.Contains( "Categoria" ) )
				idCategoria = Convert.ToInt32( filtros["Categoria"] );

			Credores ctes = new Credores( base.telosPb );

			if (dataIni != DateTime.MinValue)
				ctes.FilterByTelosRgDt(">=", dataIni);
			if (dataFim != DateTime.MinValue)
				ctes.FilterByTelosRgDt("<=", dataFim);
			if (numeroIni != 0)
				ctes.FilterByCodigo(">=", numeroIni);
			if (numeroFim != 0)
				ctes.FilterByCodigo("<=", numeroFim);

			if (idCategoria != 0)
			{
				// The category set is restricted to the given id and attached as a filter, so only
				// creditors of that category come back.
				CategoriasCredores cc = new CategoriasCredores ( base.telosPb );
				cc.FilterByAutoId(idCategoria);
				ctes.FilterByCategoriaCredor(cc);
			}

			Pessoas pessoaCredor = new Pessoas ( base.telosPb );
			// Name ordering is requested on a Pessoas set, which is then attached to the creditor
			// query through FilterByPessoaCredor.
			pessoaCredor.SortByNome(false, (short)1);
			ctes.FilterByPessoaCredor(pessoaCredor);	

			ctes.LoadSet();

			DataTable credDt = new DataTable ();
			credDt.Columns.Add("Código", Type.GetType("System.Int32"));
			credDt.Columns.Add("Nome", Type.GetType("System.String"));
			credDt.Columns.Add("Categoria", Type.GetType("System.String"));
			credDt.Columns.Add("Data Cadastro", Type.GetType("System.String"));
			credDt.Columns.Add("AutoId", Type.GetType("System.Int32"));

			foreach (Credor c in ctes)
			{
				DataRow credDr = credDt.NewRow();
				credDr["Código"] =c.Codigo;
				credDr["Nome"] = c.PessoaCredor.Nome;
				credDr["Categoria"] =c.CategoriaCredor.Descricao;
				credDr["Data Cadastro"] = c.TelosRgDt.ToShortDateString();
				credDr["AutoId"] = c.AutoId;
				credDt.Rows.Add(credDr);
			}

			DataSet retorno = new DataSet ();
			retorno.Tables.Add(credDt);
			return retorno;
		}

		/// <summary>
		/// Removes rows from an existing dataset table named "Type_" plus the namespace and name of
		/// the series type. The rows removed are series of kind "E" or "F", and series of kind "S"
		/// configured for another company. Rows.Contains and Find need a primary key on AutoId. If
		/// the table is not in the dataset, nothing changes.
		/// </summary>
		public void CarregarSeriesNotaFiscalSaidaEmpresaCorrente(DataSet objSet)
		{
			SeriesNotasFiscais seriesNotasFiscais =
				new SeriesNotasFiscais ( base.telosPb );
			seriesNotasFiscais.LoadSet();
			SerieNotaFiscal serieNotaFiscal = new SerieNotaFiscal ( base.telosPb );
			string nomeTabela = "Type_" + serieNotaFiscal.TypeDef.Namespace
				+ "." + serieNotaFiscal.TypeDef.Name;
			if (objSet.Tables.Contains(nomeTabela))
			{
				DataTable seriesTabela = objSet.Tables[nomeTabela];
				foreach(SerieNotaFiscal serieCarregada in seriesNotasFiscais)
				{
					// ControleEmpresa is created for each "S" series checked, to compare its
					// company with the current one.
					if (serieCarregada.EntradaSaida == "E" || serieCarregada.EntradaSaida == "F" ||
						(serieCarregada.EntradaSaida == "S" &&
						serieCarregada.ConfiguracaoNotaFiscal.EmpresaConfiguracao.AutoId !=
						new ControleEmpresa(base.telosPb).EmpresaCorrente.AutoId))
					{
						if (seriesTabela.Rows.Contains(serieCarregada.AutoId))
						{
							seriesTabela.Rows.Remove(seriesTabela.Rows.Find(serieCarregada.AutoId));
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes the option "F" from the note-type table when no florestal series is configured
		/// and the current company has no incoming note of type "F". When either exists, the option
		/// stays. Rows.Contains needs a primary key on the type code.
		/// </summary>
		public void CarregarTipoNotaFiscalEntrada(DataSet objSet)
		{
			ControleConfiguracaoNotasFiscais cConfNotas;
			cConfNotas = new ControleConfiguracaoNotasFiscais (base.telosPb);

			// Se não tem série cadstrda para a NFEPRodutoFlorestal precisa de ter já não pergunta
			if (!cConfNotas.SerieProdutoFlorestalCadastrado() && !NotasFiscaisProdutoFlorestal())
			{
				TipoNotaFiscal tnfs = new TipoNotaFiscal ( base.telosPb );
				string nomeTabela = "Type_" + tnfs.TypeDef.Namespace
					+ "." + tnfs.TypeDef.Name;
				if (objSet.Tables.Contains(nomeTabela))
				{
					DataTable tipoNotaFiscalTabela = objSet.Tables[nomeTabela];
					if (tipoNotaFiscalTabela.Rows.Contains("F"))
					{
						tipoNotaFiscalTabela.Rows.Remove(
							tipoNotaFiscalTabela.Rows.Find("F"));
					}
				}
			}
		}

		/// <summary>
		/// Looks the note up by id and deletes it through the overload that takes the entity.
		/// </summary>
		public void DeletarNotaFiscalEntrada(int idNotaFiscalEntrada)
		{
			NotaFiscalEntrada notaFiscalEntrada = ObterNFE( idNotaFiscalEntrada );
			DeletarNotaFiscalEntrada(notaFiscalEntrada);
		}

		/// <summary>
		/// Inside its own transaction, runs PreDeletarNotaFiscalEntrada and then deletes the note.
		/// Any failure rolls back and is rethrown as message 5.
		/// </summary>
		public void DeletarNotaFiscalEntrada(NotaFiscalEntrada notaFiscalEntrada)
		{
			try
			{
				base.telosPb.BeginTransaction();
				PreDeletarNotaFiscalEntrada(notaFiscalEntrada.AutoID);
				notaFiscalEntrada.Delete();
				base.telosPb.Transaction.Commit();
			}
			catch(Exception e)
			{
				base.telosPb.Transaction.RollBack();
				this.Thread.Exception.Raise( PACOTE_MENSAGENS_ERRO, 5, e.Message );
				throw new Exception(this.Thread.Exception.FullDescription);
			}
		}

		/// <summary>
		/// Unprocesses the note as a cancellation under the caller's transaction. That reverses
		/// stock, cancels payables and unlinks orders. It then reflects the cancellation in the
		/// carvão interface when SistemaOrigem is "CV", and deletes the linked fiscal-ticket
		/// replica.
		/// </summary>
		public void PreDeletarNotaFiscalEntrada(int idNotaFiscalEntrada)
		{
			ControleNotaFiscal cNotaFiscal;
			cNotaFiscal= new ControleNotaFiscal( base.telosPb );
			// The new controller uses the same broker, so its writes share the transaction begun
			// by DeletarNotaFiscalEntrada, and usarTransacao false stops it from opening another.
			cNotaFiscal.DesprocessarNotaFiscalEntrada(idNotaFiscalEntrada, false, true);

			// The note is reloaded after unprocessing so it reflects status "L" and the cleared
			// links.
			NotaFiscalEntrada nfe = ObterNFE(idNotaFiscalEntrada);

			if (nfe.SistemaOrigem.Equals("CV"))
			{
				InterfaceCarvaoNotasFiscais cnotasFiscais = new InterfaceCarvaoNotasFiscais(base.telosPb);
				cnotasFiscais.RefletirCancelamentoNotaFiscalCarvao(nfe);
			}

			PelsaZa.SGE.Siderurgia.Entidade.ReplicasDadosFiscaisTickets rep = new ReplicasDadosFiscaisTickets(base.telosPb);
			rep.FilterByNFEntrada(nfe);
			rep.LoadSet();
			if (rep.HasObjects)
			{
				// Only the current replica row is deleted.
				rep.CurrentObject.Delete();
			}
		}

		/// <summary>
		/// True when the current company has at least one incoming note of type "F".
		/// </summary>
		private bool NotasFiscaisProdutoFlorestal()
		{
			NotasFiscaisEntrada nfeRetorno = new NotasFiscaisEntrada(base.telosPb);
			ControleEmpresa cEmpresa = new ControleEmpresa(base.telosPb);
			nfeRetorno.FilterByEmpresaNota(cEmpresa.EmpresaCorrente);
			nfeRetorno.FilterByTipoNFE("F");
			nfeRetorno.LoadSet();
			if (nfeRetorno.HasObjects)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the dataset behind the loaded set for a single note id. The table is renamed
		/// "NotaFiscalEntrada", and the supplier and status columns are selected under the aliases
		/// given.
		/// </summary>
		public DataSet ObterParametrosNotaFiscalEntrada(int idNotaFiscalEntrada)
		{
			NotasFiscaisEntrada nfeRetorno = new NotasFiscaisEntrada(base.telosPb);
			nfeRetorno.SelectFornecedor("NotaFiscalEntradaFornecedor");
			nfeRetorno.SelectStatusNota("NotaFiscalEntradaStatusNota");
			nfeRetorno.FilterByAutoID(idNotaFiscalEntrada);
			nfeRetorno.LoadSet();
			nfeRetorno.TelosObjectsTable.TableName = "NotaFiscalEntrada";
			return nfeRetorno.TelosObjectsSet;
		}

		/// <summary>
		/// Loads one outgoing note with its AutoId, Cancelada and ClienteNota columns, the print
		/// model of its series, and the ids of linked orders. The table is renamed
		/// "NotaFiscalSaida", and EKey parameters are registered for the note id and the series'
		/// ModeloImpressao through AdicionarParametroEKey.
		/// </summary>
		public DataSet ObterParametrosNotaFiscalSaida(int idNotaFiscalSaida)
		{
			PedidosNotaFiscalSaida pedidosNotaFiscalSaida = new PedidosNotaFiscalSaida(base.telosPb);
			pedidosNotaFiscalSaida.SelectAutoID("IdentificadorPedido");

			SeriesNotasFiscais seriesNotasFiscaisNotasFiscaisSaida = new SeriesNotasFiscais(base.telosPb);
			seriesNotasFiscaisNotasFiscaisSaida.SelectModeloImpressao("ModeloImpressao");

			NotasFiscaisSaida notasFiscaisSaida = new NotasFiscaisSaida(base.telosPb);
			notasFiscaisSaida.SelectAutoId("AutoId");
			notasFiscaisSaida.SelectCancelada("Cancelada");
			notasFiscaisSaida.SelectClienteNota("ClienteNota");
			notasFiscaisSaida.FilterByAutoId(idNotaFiscalSaida);

			notasFiscaisSaida.FilterBySerie(seriesNotasFiscaisNotasFiscaisSaida);
			// A left join on the note's orders keeps the note row even when it has no order. With
			// several orders, one row comes back per order.
			notasFiscaisSaida.TelosFilterBy((short)0, string.Empty, (short)0, NotaFiscalSaida.AutoId_Name, string.Empty,
				TELOS_JOIN_TYPE.LEFT_JOIN, pedidosNotaFiscalSaida, PedidoNotaFiscalSaida.NFS_Name, (short)0);

			notasFiscaisSaida.LoadSet();

			notasFiscaisSaida.TelosObjectsTable.TableName = "NotaFiscalSaida";
			DataSet ds = notasFiscaisSaida.TelosObjectsSet;
			ds.AdicionarParametroEKey(new NotaFiscalSaida(base.telosPb), NotaFiscalSaida.AutoId_Name);
			ds.AdicionarParametroEKey(new ModeloImpressaoNF(base.telosPb), SerieNotaFiscal.ModeloImpressao_Name);
			return ds;
		}

		/// <summary>
		/// For carvão notes, the state registration comes from the rural producer registration
		/// matching the supplier and the note address. Only when that is empty and the supplier
		/// person has type "J" does it fall back to the person's own registration. Other notes
		/// always use the person's registration. So a carvão note from a non-"J" supplier without a
		/// producer registration returns "".
		/// </summary>
		public string ObterInscricaoEstadual(NotaFiscalEntrada nfe)
		{
			string ie = "";
			if (EhNotaCarvao(nfe))
			{
				InscricaoProdutorRural iPR = new InscricaoProdutorRural(base.telosPb);
				iPR.FornecedorCarvao = nfe.Fornecedor;
				iPR.EnderecoOrigem = ObterEnderecoNota(nfe);
				if(iPR.Exists())
				{
					ie = iPR.NumeroInscricao;
				}
				if (ie == string.Empty && nfe.Fornecedor.PessoaCredor.Tipo.Equals("J"))
				{
					ie = nfe.Fornecedor.PessoaCredor.InscrEstadual;
				}
			}
			else
			{
				ie = nfe.Fornecedor.PessoaCredor.InscrEstadual;
			}
			return ie;
		}

		/// <summary>
		/// A note counts as carvão when at least one fiscal-ticket replica references it.
		/// </summary>
		public bool EhNotaCarvao ( NotaFiscalEntrada nfe )
		{
			ReplicasDadosFiscaisTickets repDadosFisc = new ReplicasDadosFiscaisTickets (base.telosPb);
			repDadosFisc.FilterByNFEntrada(nfe);
			repDadosFisc.LoadSet();
			return repDadosFisc.HasObjects;
		}

		/// <summary>
		/// Address priority: the note's own supplier address first. For carvão notes, next comes
		/// the first producer registration of the supplier with an origin address. Otherwise the
		/// supplier person's address is used.
		/// </summary>
		public Endereco ObterEnderecoNota(NotaFiscalEntrada nfe)
		{
			if (nfe.EnderecoFornecedor != null)
				return nfe.EnderecoFornecedor;
			if (EhNotaCarvao(nfe))
			{
				InscricoesProdutoresRurais iPRs = new InscricoesProdutoresRurais(base.telosPb);
				iPRs.FilterByFornecedorCarvao(nfe.Fornecedor);
				iPRs.FilterByEnderecoOrigem("!=", null);
				iPRs.LoadSet();
				if (iPRs.HasObjects)
					return iPRs.CurrentObject.EnderecoOrigem;
				else
					return nfe.Fornecedor.PessoaCredor.EnderecoPessoa;
			}
			return nfe.Fornecedor.PessoaCredor.EnderecoPessoa;
		}

		/// <summary>
		/// Same calculation when the caller does not need the expenses-and-credits total.
		/// </summary>
		public decimal CalcularValorContabil(NotaFiscalEntrada nfe)
		{
			decimal totalDespesasCreditos;
			return CalcularValorContabil(nfe, out totalDespesasCreditos);
		}

		/// <summary>
		/// Método que retorna o valor contábil da nota fiscal de entrada passada como parâmetro.
		/// O valor contábil nada mais é do que soma dos valores dos itens da NF com despesas e créditos,
		/// subtraindo do total o desconto e débitos associados aos item da NF.
		/// A soma de despesas e créditos é retornada na variável de saída `totalDespesasCreditos´
		/// e é calculada da seguinte forma:
		///		total despesas da nota + total dos créditos complementares + valor do frete (quando somado à nota)
		///	Para subtrair do valor contábil o desconto e os débitos associados a NF, usa-se a seguinte fórmula:
		///		desconto da nota + total débitos complementares
		/// </summary>
		/// <param name="nfe">NotaFiscalEntrada</param>
		/// <param name="totalDespesasCreditos">Variável de saída que contém a soma das despesas e créditos envolvidos na NF</param>
		/// <returns>Valor contábil calculado já considerando todas as informações pertinentes à NF. Lança ArgumentNullException se a NF passada como parâmetro for null.</returns>
		public decimal CalcularValorContabil(NotaFiscalEntrada nfe, out decimal totalDespesasCreditos)
		{
			// Result = items + services + expenses + credits + freight (when SomarFreteNota) -
			// discount - debits. Example: items 1000, services 200, expenses 50, credits 30,
			// freight 20, discount 10, debits 40 give 1200 + 100 - 50 = 1250.
			if ( nfe == null )
				throw new ArgumentNullException( "Não é possível calcular valor contábil de uma nota nula." );

			// Calcular o valor dos produtos
			decimal valorTotalItens = 0;
			{
				ItensNFEProduto itensProd;
				itensProd = new ItensNFEProduto(this.telosPb);
				itensProd.FilterByNFEItem(nfe);
				// A SUM aggregate turns the set into one row whose ValorTotal property holds the
				// total. SQL SUM over no rows gives NULL, which arrives as DBNull and is skipped.
				itensProd.TelosSelect(ItemNFEProduto.ValorTotal_Name,
					TELOS_AGGREGATE_TYPE.SUM, false, ItemNFEProduto.ValorTotal_Name);
				itensProd.LoadSet();
				if (itensProd.HasObjects)
				{
					object objVal = itensProd.CurrentObject.GetSProperty(ItemNFEProduto.ValorTotal_Name);
					if (objVal != null && objVal != DBNull.Value)
					{
						valorTotalItens += Convert.ToDecimal(objVal);
					}
				}
			}
			// Calcular o valor dos serviços
			{
				ItensNFEServico itensServ;
				itensServ = new ItensNFEServico(this.telosPb);
				itensServ.FilterByNFSItem(nfe);
				itensServ.TelosSelect(ItemNFEServico.ValorTotal_Name,
					TELOS_AGGREGATE_TYPE.SUM, false, ItemNFEServico.ValorTotal_Name);
				itensServ.LoadSet();
				if (itensServ.HasObjects)
				{
					object objVal = itensServ.CurrentObject.GetSProperty(ItemNFEServico.ValorTotal_Name);
					if (objVal != null && objVal != DBNull.Value)
					{
						valorTotalItens += Convert.ToDecimal(objVal);
					}
				}
			}
			// Calcula o valor de créditos
			decimal creditosNFE = 0;
			{
				CreditosDebitosComplementaresNFE creditosNFs =
					new CreditosDebitosComplementaresNFE(this.telosPb);
				creditosNFs.FilterByNotaFiscalEntrada(nfe);
				// Credits are complementary rows of type "C" and debits, below, are rows of type
				// "D", each summed with the same aggregate pattern.
				creditosNFs.FilterByTipoCreditoDebito("C");
				creditosNFs.TelosSelect(CreditoDebitoComplementarNFE.Valor_Name,
					TELOS_AGGREGATE_TYPE.SUM, false,
					CreditoDebitoComplementarNFE.Valor_Name);
				creditosNFs.LoadSet();
				if (creditosNFs.HasObjects)
				{
					object objVal = creditosNFs.CurrentObject.GetSProperty(CreditoDebitoComplementarNFE.Valor_Name);
					if (objVal != null && objVal != DBNull.Value)
					{
						creditosNFE += Convert.ToDecimal(objVal);
					}
				}
			}
			// Calcular o valor o débito
			decimal debitosNFE = 0;
			{
				CreditosDebitosComplementaresNFE debitosNFs =
					new CreditosDebitosComplementaresNFE(this.telosPb);
				debitosNFs.FilterByNotaFiscalEntrada(nfe);
				debitosNFs.FilterByTipoCreditoDebito("D");
				debitosNFs.TelosSelect(CreditoDebitoComplementarNFE.Valor_Name,
					TELOS_AGGREGATE_TYPE.SUM, false,
					CreditoDebitoComplementarNFE.Valor_Name);
				debitosNFs.LoadSet();
				if (debitosNFs.HasObjects)
				{
					object objVal = debitosNFs.CurrentObject.GetSProperty(CreditoDebitoComplementarNFE.Valor_Name);
					if (objVal != null && objVal != DBNull.Value)
					{
						debitosNFE += Convert.ToDecimal(objVal);
					}
				}
			}

			// The out parameter is filled before the item-total check below, so it keeps expenses,
			// credits and freight even when the method falls back to ValorTotal.
			totalDespesasCreditos = nfe.Despesas + creditosNFE;
			if (nfe.SomarFreteNota)
			{
				totalDespesasCreditos += nfe.ValorFrete;
			}

			decimal totalDescontosDebitos = nfe.Desconto + debitosNFE;

			decimal retorno =
				valorTotalItens + totalDespesasCreditos - totalDescontosDebitos;
			// Retificando o cálculo pois quando ele não faz nenhuma operação apenas retorna o conteúdo de nfe.ValorTotal
			// em alguns casos esse cálculo dá arredondamento a mais, no ultimo casa decimal.
			if (valorTotalItens == 0)
				retorno = nfe.ValorTotal;

			return retorno;
		}

		#endregion
	}
}
