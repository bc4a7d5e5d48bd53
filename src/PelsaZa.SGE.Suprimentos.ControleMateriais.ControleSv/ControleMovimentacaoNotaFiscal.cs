using System;
using System.Collections;
using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv
{
	/// <summary>
	/// Posts the stock documents of invoices: one document per invoice, one stock item per
	/// product item with a material, linked to it by a RelacaoItemEstoqueItemNFE or
	/// RelacaoItemEstoqueItemNFS row, which is how the reversals find the document.
	/// </summary>
	public class ControleMovimentacaoNotaFiscal : TelosControlSv
	{
		public ControleMovimentacaoNotaFiscal(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// The entry ("E") of the incoming invoice's product items into their storerooms, at the
		/// item's cost (its value when no cost was worked out), updating balance and average cost.
		/// </summary>
		public void GerarMovimentacao(NotaFiscalEntrada nfe)
		{
			ControleDocumentoEstoque cDocEst = new ControleDocumentoEstoque(this.telosPb);
			DocumentoEstoque documento = null;
			foreach (ItemNFEProduto item in nfe.ItensNotaFiscalEntrada)
			{
				if (item.MaterialItem == null)
				{
					continue;
				}
				if (documento == null)
				{
					documento = this.CriarDocumento("E", nfe.DataEstoque != DateTime.MinValue ? nfe.DataEstoque : nfe.DataRecebimento,
						"NFE " + nfe.Numero + " série " + nfe.Serie);
				}
				decimal valor = item.CustoTotal != 0 ? item.CustoTotal : item.ValorTotal;
				cDocEst.Movimentar(cDocEst.ObterSaldo(item.MaterialItem, item.AlmoxarifadoItem), item.Quantidade, valor);
				RelacaoItemEstoqueItemNFE relacao = new RelacaoItemEstoqueItemNFE(this.telosPb);
				relacao.ItemNFEOrigem = item;
				relacao.ItemEstoqueDestino = this.CriarItem(documento, item.MaterialItem, item.AlmoxarifadoItem, item.Quantidade, valor);
				relacao.Update();
			}
		}

		/// <summary>
		/// The exit ("S") of the outgoing invoice's product items from their storerooms, valued at
		/// the average cost; the balance may go negative.
		/// </summary>
		public void GerarMovimentacao(NotaFiscalSaida nfs)
		{
			ControleDocumentoEstoque cDocEst = new ControleDocumentoEstoque(this.telosPb);
			DocumentoEstoque documento = null;
			foreach (ItemNFSProduto item in nfs.NotaFiscalDoItem)
			{
				if (item.MaterialItem == null)
				{
					continue;
				}
				if (documento == null)
				{
					documento = this.CriarDocumento("S", nfs.DataSaida != DateTime.MinValue ? nfs.DataSaida : nfs.DataEmissao,
						"NFS " + nfs.Numero);
				}
				SaldoEstoque saldo = cDocEst.ObterSaldo(item.MaterialItem, item.AlmoxarifadoItem);
				decimal valor = decimal.Round(item.Quantidade * saldo.CustoMedio, 2);
				cDocEst.Movimentar(saldo, -item.Quantidade, -valor);
				RelacaoItemEstoqueItemNFS relacao = new RelacaoItemEstoqueItemNFS(this.telosPb);
				relacao.ItemNFSOrigem = item;
				relacao.ItemEstoqueDestino = this.CriarItem(documento, item.MaterialItem, item.AlmoxarifadoItem, item.Quantidade, valor);
				relacao.Update();
			}
		}

		/// <summary>
		/// A complementary invoice adds value, not quantity: each of its product items enters
		/// with quantity 0 and its cost into the storeroom of the mother invoice's item of the
		/// same material, raising that balance's average cost. A material that the mother
		/// invoice does not have refuses the whole complement before anything is posted.
		/// </summary>
		public void GerarMovimentacaoNFEComplementar(NotaFiscalEntrada nfeComplementar, NotaFiscalEntrada nfeMae)
		{
			ControleDocumentoEstoque cDocEst = new ControleDocumentoEstoque(this.telosPb);
			DocumentoEstoque documento = null;
			Hashtable itensMae = new Hashtable();
			foreach (ItemNFEProduto item in nfeComplementar.ItensNotaFiscalEntrada)
			{
				if (item.MaterialItem == null)
				{
					continue;
				}
				ItemNFEProduto itemMae = null;
				foreach (ItemNFEProduto itemNotaMae in nfeMae.ItensNotaFiscalEntrada)
				{
					if (itemMae == null && itemNotaMae.MaterialItem != null && itemNotaMae.MaterialItem.AutoId == item.MaterialItem.AutoId)
					{
						itemMae = itemNotaMae;
					}
				}
				if (itemMae == null)
				{
					throw new Exception("O material " + item.MaterialItem.Codigo + " não consta da nota fiscal mãe " + nfeMae.Numero + ".");
				}
				itensMae[item] = itemMae;
			}
			foreach (ItemNFEProduto item in nfeComplementar.ItensNotaFiscalEntrada)
			{
				ItemNFEProduto itemMae = (ItemNFEProduto)itensMae[item];
				if (itemMae == null)
				{
					continue;
				}
				if (documento == null)
				{
					documento = this.CriarDocumento("E", nfeComplementar.DataEstoque != DateTime.MinValue ? nfeComplementar.DataEstoque : nfeComplementar.DataRecebimento,
						"NFE complementar " + nfeComplementar.Numero + " da NFE " + nfeMae.Numero);
				}
				decimal valor = item.CustoTotal != 0 ? item.CustoTotal : item.ValorTotal;
				cDocEst.Movimentar(cDocEst.ObterSaldo(item.MaterialItem, itemMae.AlmoxarifadoItem), 0, valor);
				RelacaoItemEstoqueItemNFE relacao = new RelacaoItemEstoqueItemNFE(this.telosPb);
				relacao.ItemNFEOrigem = item;
				relacao.ItemEstoqueDestino = this.CriarItem(documento, item.MaterialItem, itemMae.AlmoxarifadoItem, 0, valor);
				relacao.Update();
			}
		}

		private DocumentoEstoque CriarDocumento(string tipo, DateTime data, string historico)
		{
			DocumentoEstoque documento = new DocumentoEstoque(this.telosPb);
			documento.Tipo = tipo;
			documento.DataDocumento = data;
			documento.Historico = historico;
			documento.Estornado = false;
			documento.Update();
			return documento;
		}

		private ItemDocumentoEstoque CriarItem(DocumentoEstoque documento, Material material, Almoxarifado almoxarifado, decimal quantidade, decimal valor)
		{
			ItemDocumentoEstoque item = new ItemDocumentoEstoque(this.telosPb);
			item.Documento = documento;
			item.MaterialItem = material;
			item.AlmoxarifadoItem = almoxarifado;
			item.Quantidade = quantidade;
			item.Valor = valor;
			item.Update();
			return item;
		}
	}
}
