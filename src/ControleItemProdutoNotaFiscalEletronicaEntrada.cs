/*
 * Feeds the per-item values of an incoming invoice into the electronic invoice item base class.
 * The constructor loads the items of the given invoice into the shared item cursor, then spreads
 * the invoice's insurance value over them. ItemAtual is the item under that cursor, and every
 * override reads its fields from it. Tax rates and bases, codes, quantities and values come from
 * the item, while substitution tax and base reduction are fixed at zero.
 */
namespace PelsaZa.SGE.NotasFiscais.ControleSv {
	using PelsaZa.SGE.Entidade;
	using Telos.Server.Persistence;
	using System;
	using System.Xml;
	using System.Collections;

	public class ControleItemProdutoNotaFiscalEletronicaEntrada : ControleItemNotaFiscalEletronica {
		#region Variáveis
		/// <summary>
		/// Maps each item's AutoID to its insurance share. RatearSeguro fills it once, and Seguro
		/// reads it.
		/// </summary>
		private Hashtable rateioSeguro = new Hashtable();
		#endregion

		/// <summary>
		/// Null when the invoice has no items. The overrides dereference it, so they need at least
		/// one loaded item.
		/// </summary>
		public ItemNFEProduto ItemAtual {
			get {
				if (_itens.HasObjects) {
					return (ItemNFEProduto)_itens.CurrentObject;
				}
				return null;
			}
		}

		public ControleItemProdutoNotaFiscalEletronicaEntrada(TelosPersistenceBroker tpb, NotaFiscalEntrada nfe, XmlDocument xmlNFe) : base(tpb, xmlNFe) {
			ItensNFEProduto itens = new ItensNFEProduto(this.telosPb);
			itens.FilterByNFEItem(nfe);
			itens.LoadSet();

			if (itens.HasObjects) {
				itens.MoveFirst();
			}

			_itens = itens;

			// Runs after _itens is set, because the split walks that cursor and then leaves it
			// back on the first item.
			RatearSeguro(nfe.ValorSeguro); 
		}

		private void RatearSeguro(decimal valorSeguro) {
			decimal acumulado = 0;

			if (_itens != null && _itens.HasObjects) {
				this._itens.MoveFirst();

				for (int i = 0; i < this._itens.ObjectsCount; i++) {
					ItemNFEProduto itemNFEProduto = (ItemNFEProduto)this._itens.CurrentObject;

					decimal rateioSeguro = 0;

					// An item whose invoice products total is zero or less gets a share of 0, even
					// when it is the last item, so the remainder is then not assigned to anyone.
					if (itemNFEProduto.NFEItem.ValorProdutos > 0) {
						if (i < this._itens.ObjectsCount - 1) { // Se não for o último item, calcula o rateio. Do contrário, obtém a diferença (arredondamento)
							// Example: item 30, invoice products total 100, insurance 10 gives 3.
							rateioSeguro = (itemNFEProduto.ValorTotal * valorSeguro) / itemNFEProduto.NFEItem.ValorProdutos;
						}
						else {
							// The last item takes what is left, so the shares add up to the full
							// insurance despite division remainders. With insurance 10 and three
							// items of 33.33 out of 100, the first two get 3.333 each and the last
							// gets 10 - 6.666 = 3.334.
							rateioSeguro = valorSeguro - acumulado;
						}
					}

					this.rateioSeguro[itemNFEProduto.AutoID] = rateioSeguro;

					acumulado += rateioSeguro;

					this._itens.MoveNext();
				}

				// Leaves the cursor on the first item so that reading the overrides starts from
				// the beginning.
				this._itens.MoveFirst();
			}
		}


		#region Alíquotas
		protected override decimal AliquotaCOFINS {
			get {
				return ItemAtual.AliquotaCOFINS;
			}
		}

		protected override decimal AliquotaICMS {
			get {
				return ItemAtual.AliquotaICMS;
			}
		}

		protected override decimal AliquotaIPI {
			get {
				return ItemAtual.AliquotaIPI;
			}
		}

		protected override decimal AliquotaPIS {
			get {
				return ItemAtual.AliquotaPIS;
			}
		}

		protected override decimal AliquotaSubstituicaoTributaria {
			get {
				return 0;
			}
		}
		#endregion

		#region Base de Cálculo
		protected override decimal BaseCalculoCOFINS {
			get {
				return ItemAtual.ValorTotal;
			}
		}

		protected override decimal BaseCalculoICMS {
			get {
				return ItemAtual.BaseCalculoICMS;
			}
		}

		protected override decimal BaseCalculoIPI {
			get {
				return ItemAtual.ValorTotal;
			}
		}

		protected override decimal BaseCalculoPIS {
			get {
				return ItemAtual.ValorTotal;
			}
		}

		protected override decimal BaseCalculoSubstituicaoTributaria {
			get {
				return 0;
			}
		}
		#endregion

		protected override string CFOP {
			get {
				return ItemAtual.CFOPItem.Codigo;
			}
		}

		protected override string ClassificacaoFiscal {
			get {
				return ItemAtual.ClassificacaoFiscalItem.CodigoFiscal;
			}
		}

		/// <summary>
		/// An item with no material gets a code made from "CFOP" and its CFOP code.
		/// </summary>
		protected override string CodigoProduto {
			get {
				if (ItemAtual.MaterialItem == null) {
					return "CFOP" + ItemAtual.CFOPItem.Codigo;
				}

				return ItemAtual.MaterialItem.Codigo;
			}
		}

		protected override decimal Desconto {
			get {
				return ItemAtual.ValorRateadoDesconto;
			}
		}

		protected override string DescricaoProduto {
			get {
				return ItemAtual.DescricaoMaterial;
			}
		}

		protected override decimal Frete {
			get {
				return ItemAtual.ValorRateadoFrete;
			}
		}

		protected override string Genero {
			get {
				return ItemAtual.ClassificacaoFiscalItem.Genero;
			}
		}

		protected override string InformacoesAdicionais {
			get {
				// Line breaks become spaces so the text stays on one line.
				return ItemAtual.Observacao.Replace(Environment.NewLine, " ");
			}
		}

		#region Percentual de redução da Base de cálculo
		protected override decimal PercentualReducaoBaseCalculoICMS {
			get {
				return 0;
			}
		}
		#endregion

		protected override decimal Quantidade {
			get {
				return ItemAtual.Quantidade;
			}
		}

		/// <summary>
		/// Looks up the share stored by RatearSeguro. Every loaded item has an entry, because the
		/// split writes one per item, even when the share is 0.
		/// </summary>
		protected override decimal Seguro {
			get {
				return (decimal)this.rateioSeguro[ItemAtual.AutoID];
			}
		}

		#region Situação Tributária
		protected override string SituacaoTributariaA {
			get {
				return ItemAtual.SituacaoTributariaItemA.Codigo;
			}
		}

		protected override string SituacaoTributariaB {
			get {
				return ItemAtual.SituacaoTributariaItemB.Codigo;
			}
		}

		protected override string SituacaoTributariaIPI {
			get {
				return ItemAtual.SituacaoTributariaIPI.Codigo;
			}
		}
		#endregion

		protected override string Unidade {
			get {
				return ItemAtual.UnidadeCompra.Codigo;
			}
		}

		#region Valores
		protected override decimal ValorCOFINS {
			get {
				return ItemAtual.ValorRateadoCofins;
			}
		}

		protected override decimal ValorICMS {
			get {
				return ItemAtual.ValorICMS;
			}
		}

		protected override decimal ValorIPI {
			get {
				return ItemAtual.ValorIPI;
			}
		}

		protected override decimal ValorPIS {
			get {
				return ItemAtual.ValorRateadoPIS;
			}
		}

		/// <summary>
		/// Rounded to two places, while the PIS, COFINS and IPI bases return the same total
		/// unrounded.
		/// </summary>
		protected override decimal ValorProdutos {
			get {
				return Math.Round(ItemAtual.ValorTotal, 2);
			}
		}

		protected override decimal ValorSubstituicaoTributaria {
			get {
				return 0;
			}
		}

		protected override decimal ValorUnitario {
			get {
				return ItemAtual.ValorUnitario;
			}
		}
		#endregion
	}
}
