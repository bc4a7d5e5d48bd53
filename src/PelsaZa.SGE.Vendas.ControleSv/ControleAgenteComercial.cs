using System;
using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;
using Telos.Server.Persistence.Sql;

namespace PelsaZa.SGE.Vendas.ControleSv
{
	/// <summary>
	/// Sales agents and their current accounts.
	/// </summary>
	public class ControleAgenteComercial : TelosControlSv
	{
		public ControleAgenteComercial(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// The agent with this id, or null.
		/// </summary>
		public AgenteComercial ObterAgenteComercial(int idAgenteComercial)
		{
			AgenteComercial agente = new AgenteComercial(this.telosPb);
			if (agente.Exists(idAgenteComercial))
			{
				return agente;
			}
			return null;
		}

		/// <summary>
		/// The agent's highest movement number plus one; 1 for the first movement.
		/// </summary>
		public int ObterProximoSequencialMovimentoCC(int idAgenteComercial)
		{
			MovimentosCCAgenteComercial movimentos = new MovimentosCCAgenteComercial(this.telosPb);
			movimentos.TelosSelect(MovimentoCCAgenteComercial.Sequencial_Name, TELOS_AGGREGATE_TYPE.MAX, false, "Maximo");
			movimentos.FilterByAgenteComercialMovimento(idAgenteComercial);
			movimentos.LoadSet();
			object maximo = movimentos.CurrentObject.GetSProperty("Maximo");
			return maximo == null ? 1 : Convert.ToInt32(maximo) + 1;
		}

		public int ObterProximoSequencialMovimentoCC(AgenteComercial agente)
		{
			return this.ObterProximoSequencialMovimentoCC(agente.AutoId);
		}

		/// <summary>
		/// Posts one movement of the given type and value, dated today, on the agent's current
		/// account, with the agent's next number.
		/// </summary>
		public void GerarMovimentoCCAgenteComercial(AgenteComercial agente, string tipoMovimento, decimal valor, string numeroDocumento, string historico)
		{
			MovimentoCCAgenteComercial movimento = new MovimentoCCAgenteComercial(this.telosPb);
			movimento.Sequencial = this.ObterProximoSequencialMovimentoCC(agente);
			movimento.AgenteComercialMovimento = agente;
			movimento.TipoDoMovimento = tipoMovimento;
			movimento.DataDocumento = DateTime.Today;
			movimento.NumDocumento = numeroDocumento;
			movimento.Valor = decimal.Round(valor, 2);
			movimento.Historico = historico + " - " + numeroDocumento;
			movimento.Update();
		}
	}
}
