using System;
using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv
{
	/// <summary>
	/// Stock documents and the balances (quantity, total value and average cost of a material in
	/// a storeroom) they move.
	/// </summary>
	public class ControleDocumentoEstoque : TelosControlSv
	{
		public ControleDocumentoEstoque(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// Reverses the document: takes its entries out of the balances, or puts its exits back,
		/// at the value each item moved, and marks it Estornado. The callers pass 0 for the
		/// storeroom and the responsible: every item is reversed. It refuses, changing nothing,
		/// a missing or already reversed document, and an entry whose material no longer has the
		/// quantity to take back.
		/// </summary>
		public void EstornarDocumentoEstoque(int idDocumentoEstoque, int idAlmoxarifado, int idResponsavel)
		{
			DocumentoEstoque documento = new DocumentoEstoque(this.telosPb);
			if (!documento.Exists(idDocumentoEstoque))
			{
				throw new ExcecaoDocumentoNaoPodeSerEstornado("documento de estoque " + idDocumentoEstoque + " não encontrado.");
			}
			if (documento.Estornado)
			{
				throw new ExcecaoDocumentoNaoPodeSerEstornado("o documento de estoque " + idDocumentoEstoque + " já foi estornado.");
			}
			ItensDocumentoEstoque itens = new ItensDocumentoEstoque(this.telosPb);
			itens.FilterByDocumento(documento);
			itens.LoadSet();
			bool entrada = documento.Tipo == "E";
			if (entrada)
			{
				foreach (ItemDocumentoEstoque item in itens)
				{
					if (this.ObterSaldo(item.MaterialItem, item.AlmoxarifadoItem).Quantidade < item.Quantidade)
					{
						throw new ExcecaoDocumentoNaoPodeSerEstornado("o saldo do material " + item.MaterialItem.Codigo
							+ " é menor que a quantidade que entrou pelo documento " + idDocumentoEstoque + ".");
					}
				}
			}
			foreach (ItemDocumentoEstoque item in itens)
			{
				SaldoEstoque saldo = this.ObterSaldo(item.MaterialItem, item.AlmoxarifadoItem);
				if (entrada)
				{
					this.Movimentar(saldo, -item.Quantidade, -item.Valor);
				}
				else
				{
					this.Movimentar(saldo, item.Quantidade, item.Valor);
				}
			}
			documento.Edit();
			documento.Estornado = true;
			documento.Update();
		}

		/// <summary>
		/// The balance of the material in the storeroom; a new one, not yet saved, when there is
		/// none.
		/// </summary>
		internal SaldoEstoque ObterSaldo(Material material, Almoxarifado almoxarifado)
		{
			SaldoEstoque saldo = new SaldoEstoque(this.telosPb);
			saldo.MaterialSaldo = material;
			saldo.AlmoxarifadoSaldo = almoxarifado;
			if (!saldo.Exists())
			{
				saldo.Quantidade = 0;
				saldo.ValorTotal = 0;
				saldo.CustoMedio = 0;
			}
			return saldo;
		}

		/// <summary>
		/// Adds the quantity and the value (negative for an exit) to the balance and saves it.
		/// The average cost is the value over the quantity while there is stock; a balance with
		/// no quantity keeps no value and the last average cost.
		/// </summary>
		internal void Movimentar(SaldoEstoque saldo, decimal quantidade, decimal valor)
		{
			saldo.Edit();
			saldo.Quantidade += quantidade;
			saldo.ValorTotal += valor;
			if (saldo.Quantidade > 0)
			{
				saldo.CustoMedio = decimal.Round(saldo.ValorTotal / saldo.Quantidade, 4);
			}
			else if (saldo.Quantidade == 0)
			{
				saldo.ValorTotal = 0;
			}
			saldo.Update();
		}
	}
}
