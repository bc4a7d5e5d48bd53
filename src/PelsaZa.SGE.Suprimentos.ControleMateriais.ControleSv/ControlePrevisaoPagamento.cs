using System;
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

		public void GerarPrevisoesContasPagar(int idOrdemCompra)
		{
			throw new NotImplementedException();
		}
	}
}
