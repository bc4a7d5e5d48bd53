using System;
using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Producao.ControleSv
{
	/// <summary>
	/// Production lots.
	/// </summary>
	public class ControleLote : TelosControlSv
	{
		public ControleLote(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		public void RetirarSaldoLote(NotaFiscalSaida nfs)
		{
			throw new NotImplementedException();
		}

		public void RecolocarSaldoLote(NotaFiscalSaida nfs)
		{
			throw new NotImplementedException();
		}
	}
}
