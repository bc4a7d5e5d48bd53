using System;
using PelsaZa.SGE.Siderurgia.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Producao.ControleSv
{
	/// <summary>
	/// General production rules.
	/// </summary>
	public class ControlesGerais : TelosControlSv
	{
		public ControlesGerais(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		public void BaixadePedido(Corrida corrida, decimal quantidade)
		{
			throw new NotImplementedException();
		}

		public void BaixadePedido(Lote lote, decimal quantidade)
		{
			throw new NotImplementedException();
		}
	}
}
