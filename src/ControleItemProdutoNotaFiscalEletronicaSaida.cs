/*
 * Supplies per-item values of an outgoing invoice to the electronic-invoice base class, reading
 * each one from the product item under the cursor of _itens. The constructor loads the invoice's
 * product items, puts the cursor on the first one, and then splits the invoice's insurance value
 * across the items. The split is stored in rateioSeguro by item AutoID, and Seguro reads it back.
 * Every overridden property answers for whichever item is current when it is read.
 */
namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
	using System;
	using System.Collections;
	using System.Xml;

	using PelsaZa.SGE;
	using PelsaZa.SGE.Entidade;
	using Telos.Server.Persistence;

	public class ControleItemProdutoNotaFiscalEletronicaSaida :
		ControleItemNotaFiscalEletronica
	{
		/// <summary>
		/// Insurance share per item, keyed by item AutoID and filled once by RatearSeguro.
		/// </summary>
		private Hashtable rateioSeguro;
		/// <summary>
		/// Set to true in the constructor and not changed in this class; together with NumeroItem
		/// it decides when InformacoesAdicionais returns text.
		/// </summary>
		private bool _imprimirInformacoesAdicionais;

		public ItemNFSProduto ItemAtual
		{
			get
			{
				// Null when the invoice has no product items; the overrides below read it without
				// a check, so they expect an item to be current.
				if (_itens.HasObjects)
				{
					return _itens.CurrentObject as ItemNFSProduto;
				}
				return null;
			}
		}

		public ControleItemProdutoNotaFiscalEletronicaSaida(
			TelosPersistenceBroker tpb,
			NotaFiscalSaida nfs,
			XmlDocument xmlNFe
			) : base(tpb, xmlNFe)
		{
			this.rateioSeguro = new Hashtable();
			this._imprimirInformacoesAdicionais = true;

			ItensNFSProduto itensNFS = new ItensNFSProduto(this.telosPb);
			itensNFS.FilterByNFSItem(nfs);
			itensNFS.LoadSet();
			if (itensNFS.HasObjects)
			{
				itensNFS.MoveFirst();
			}
			this._itens = itensNFS;

			// This must come after _itens is assigned, because RatearSeguro walks that set and
			// then leaves the cursor back on the first item.
			RatearSeguro(nfs.ValorSeguro);
		}

		/// <summary>
		/// Each item gets ValorTotal times valorSeguro divided by the invoice's product total, and
		/// the last item takes whatever remains. For example, insurance of 10 over three items of
		/// 100 each gives 3.333… to each of the first two, and the last gets 10 minus their sum, so
		/// the shares add up to exactly 10.
		/// </summary>
		private void RatearSeguro(decimal valorSeguro)
		{
			decimal totalItens = 0;
			if (_itens != null && _itens.HasObjects)
			{
				_itens.MoveFirst();
				for (int i = 0; i < _itens.ObjectsCount; i++)
				{
					ItemNFSProduto inp = _itens.CurrentObject as ItemNFSProduto;
					decimal valorItem = 0;
					// This tests the invoice total, so a total of zero or less gives every item a
					// share of 0 and avoids dividing by zero.
					if (inp.NFSItem.ValorTotalProdutos > 0)
					{
						if (i < _itens.ObjectsCount - 1)
						{
							valorItem = (inp.ValorTotal * valorSeguro) /
								(inp.NFSItem.ValorTotalProdutos);
						}
						else
						{
							// o ultimo item da lista recebe o restante
							valorItem = valorSeguro - totalItens;
						}
					}
					// An entry is stored even when the share is 0, so Seguro finds a value for
					// every loaded item.
					rateioSeguro[inp.AutoID] = valorItem;
					totalItens += valorItem;

					_itens.MoveNext();
				}
				_itens.MoveFirst();
			}
		}

		#region ControleItemNotaFiscalEletronica Members

		protected override decimal AliquotaCOFINS
		{
			get
			{
				return ItemAtual.AliquotaCOFINS;
			}
		}

		protected override decimal AliquotaICMS
		{
			get
			{
				return ItemAtual.AliquotaICMS;
			}
		}

		protected override decimal AliquotaIPI
		{
			get
			{
				return ItemAtual.AliquotaIPI;
			}
		}

		protected override decimal AliquotaPIS
		{
			get
			{
				return ItemAtual.AliquotaPIS;
			}
		}

		protected override decimal AliquotaSubstituicaoTributaria
		{
			get
			{
				return ItemAtual.AliquotaSubstituicaoTributaria;
			}
		}

		/// <summary>
		/// COFINS, IPI and PIS all use the item's ValorTotal as their base, while ICMS and
		/// substitution have their own base fields.
		/// </summary>
		protected override decimal BaseCalculoCOFINS
		{
			get
			{
				return ItemAtual.ValorTotal;
			}
		}

		protected override decimal BaseCalculoICMS
		{
			get
			{
				return ItemAtual.BaseCalculoICMS;
			}
		}

		protected override decimal BaseCalculoIPI
		{
			get
			{
				return ItemAtual.ValorTotal;
			}
		}

		protected override decimal BaseCalculoPIS
		{
			get
			{
				return ItemAtual.ValorTotal;
			}
		}

		protected override decimal BaseCalculoSubstituicaoTributaria
		{
			get
			{
				return ItemAtual.BaseCalculoSubstituicao;
			}
		}

		protected override string CFOP
		{
			get
			{
				return ItemAtual.CFOPItem.Codigo;
			}
		}

		protected override string ClassificacaoFiscal
		{
			get
			{
				return ItemAtual.ClassificacaoFiscalItem.CodigoFiscal;
			}
		}

		protected override string CodigoProduto
		{
			get
			{
				// An item without a material uses its CFOP code instead; for example, CFOP code
				// 5102 gives "CFOP5102".
				if (ItemAtual.MaterialItem == null)
				{
					return "CFOP" + ItemAtual.CFOPItem.Codigo;
				}
				return ItemAtual.MaterialItem.Codigo;
			}
		}

		protected override decimal Desconto
		{
			get
			{
				return ItemAtual.ValorRateadoDesconto;
			}
		}

		protected override string DescricaoProduto
		{
			get
			{
				return ItemAtual.DescricaoMaterial;
			}
		}

		protected override decimal Frete
		{
			get
			{
				return ItemAtual.ValorRateadoFrete;
			}
		}

		protected override string Genero
		{
			get
			{
				return ItemAtual.ClassificacaoFiscalItem.Genero;
			}
		}

		protected override string InformacoesAdicionais
		{
			get
			{
				// The invoice's child-notes observation goes once, with the first item.
				if (_imprimirInformacoesAdicionais && NumeroItem == 1)
				{
					// Line breaks become spaces so the observation stays on one line.
					return ItemAtual.NFSItem.ObservacaoNotasFilhas.Replace(
						Environment.NewLine, " "
					);
				}
				return System.String.Empty;
			}
		}

		protected override decimal PercentualReducaoBaseCalculoICMS
		{
			get
			{
				return ItemAtual.PercentualReducaoBCICMS;
			}
		}

		protected override decimal Quantidade
		{
			get
			{
				return ItemAtual.Quantidade;
			}
		}

		protected override decimal Seguro
		{
			get
			{
				return (decimal)rateioSeguro[ItemAtual.AutoID];
			}
		}

		protected override string SituacaoTributariaA
		{
			get
			{
				return ItemAtual.SituacaoTributariaItemA.Codigo;
			}
		}

		protected override string SituacaoTributariaB
		{
			get
			{
				return ItemAtual.SituacaoTributariaItemB.Codigo;
			}
		}

		protected override string SituacaoTributariaIPI
		{
			get
			{
				return ItemAtual.SituacaoTributariaIPI.Codigo;
			}
		}

		protected override string Unidade
		{
			get
			{
				return ItemAtual.UnidadeItem.Codigo;
			}
		}

		protected override decimal ValorCOFINS
		{
			get
			{
				return ItemAtual.ValorCOFINS;
			}
		}

		protected override decimal ValorICMS
		{
			get
			{
				return ItemAtual.ValorICMS;
			}
		}

		protected override decimal ValorIPI
		{
			get
			{
				return ItemAtual.ValorIPI;
			}
		}

		protected override decimal ValorPIS
		{
			get
			{
				return ItemAtual.ValorPIS;
			}
		}

		protected override decimal ValorProdutos
		{
			get
			{
				// Rounds to two places, midpoint to even, so 12.345 gives 12.34; the insurance
				// split uses the unrounded ValorTotal.
				return System.Math.Round(ItemAtual.ValorTotal,2);
			}
		}

		protected override decimal ValorSubstituicaoTributaria
		{
			get
			{
				return ItemAtual.ValorSubstituicaoTributaria;
			}
		}

		protected override decimal ValorUnitario
		{
			get
			{
				return ItemAtual.ValorUnitario;
			}
		}
		
		#endregion
	}
}
