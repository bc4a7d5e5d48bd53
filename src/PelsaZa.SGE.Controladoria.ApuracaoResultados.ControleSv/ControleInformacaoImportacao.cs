using System;
using PelsaZa.SGE.ControleSv;
using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Controladoria.ApuracaoResultados.ControleSv
{
	/// <summary>
	/// What the results calculation imported, and up to which date it is closed.
	/// </summary>
	public class ControleInformacaoImportacao : TelosControlSv
	{
		public ControleInformacaoImportacao(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// The date up to which the current company's calculation is closed; MinValue when it
		/// has none.
		/// </summary>
		public DateTime obterDataBloqueio()
		{
			InformacaoImportacao informacao = new InformacaoImportacao(this.telosPb);
			informacao.EmpresaInformacao = new ControleEmpresa(this.telosPb).EmpresaCorrente;
			if (informacao.Exists())
			{
				return informacao.DataBloqueio;
			}
			return DateTime.MinValue;
		}
	}
}
