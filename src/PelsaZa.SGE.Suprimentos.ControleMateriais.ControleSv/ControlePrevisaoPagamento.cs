using System;
using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv
{
	/// <summary>
	/// Payment forecasts of purchase orders.
	/// </summary>
	public class ControlePrevisaoPagamento : TelosControlSv
	{
		public ControlePrevisaoPagamento(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// Rebuilds the order's forecasts from what it still has to receive: the pending quantity
		/// of its product and service items at their unit prices, split by the instalments of its
		/// payment condition (each its share, due its days after the expected delivery, or after
		/// today when there is none; the last one takes the rounding remainder), or in one
		/// forecast when the order has no condition. The old forecasts go first; nothing pending
		/// leaves none.
		/// </summary>
		public void GerarPrevisoesContasPagar(int idOrdemCompra)
		{
			OrdemCompra ordem = new OrdemCompra(this.telosPb);
			ordem.Load(idOrdemCompra);

			PrevisoesPagamento antigas = new PrevisoesPagamento(this.telosPb);
			antigas.FilterByOrdemCompraPrevisao(ordem);
			antigas.DeleteSet(false);

			decimal pendente = 0;
			ItensOrdemCompra itens = new ItensOrdemCompra(this.telosPb);
			itens.FilterByOrdemCompra(ordem);
			itens.LoadSet();
			foreach (ItemOrdemCompra item in itens)
			{
				pendente += item.QuantidadePendente * item.ValorUnitario;
			}
			ItensServicoOrdemCompra servicos = new ItensServicoOrdemCompra(this.telosPb);
			servicos.FilterByOrdemCompra(ordem);
			servicos.LoadSet();
			foreach (ItemServicoOrdemCompra servico in servicos)
			{
				pendente += servico.QuantidadePendente * servico.ValorUnitario;
			}
			pendente = decimal.Round(pendente, 2);
			if (pendente <= 0)
			{
				return;
			}

			DateTime dataBase = ordem.DataEntrega != DateTime.MinValue ? ordem.DataEntrega : DateTime.Today;
			if (ordem.CondicaoPagamentoOrdem == null || !ordem.CondicaoPagamentoOrdem.ListaPacelas.HasObjects)
			{
				this.CriarPrevisao(ordem, 1, dataBase, pendente);
				return;
			}
			ParcelasCondicaoPagamento parcelas = ordem.CondicaoPagamentoOrdem.ListaPacelas;
			decimal distribuido = 0;
			int numero = 0;
			foreach (ParcelaCondicaoPagamento parcela in parcelas)
			{
				numero++;
				decimal valor = numero == parcelas.ObjectsCount ? pendente - distribuido : decimal.Round(pendente * parcela.Percentual, 2);
				distribuido += valor;
				this.CriarPrevisao(ordem, numero, dataBase.AddDays(parcela.NumeroDias), valor);
			}
		}

		private void CriarPrevisao(OrdemCompra ordem, int parcela, DateTime data, decimal valor)
		{
			PrevisaoPagamento previsao = new PrevisaoPagamento(this.telosPb);
			previsao.OrdemCompraPrevisao = ordem;
			previsao.Parcela = parcela;
			previsao.DataPrevisao = data;
			previsao.Valor = valor;
			previsao.Update();
		}
	}
}
