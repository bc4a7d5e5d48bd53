/*
 * Maps one movement of a sales agent's current account: the agent by reference, a sequence number,
 * type, document date and number, value, history text and a cancelled flag. The collection type
 * adds two filters that pass their arguments unchanged to Filtrar.
 */
using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A movement of a sales agent's current account.
	/// </summary>
	public class MovimentoCCAgenteComercial : TelosPersistentObject
	{
		public MovimentoCCAgenteComercial(TelosPersistenceBroker tpb) : base(tpb) { }

		public AgenteComercial AgenteComercialMovimento { get { return Referencia<AgenteComercial>(); } set { Atribuir(value); } }
		public int Sequencial { get { return Obter<int>(); } set { Atribuir(value); } }
		public string TipoDoMovimento { get { return Obter<string>(); } set { Atribuir(value); } }
		public DateTime DataDocumento { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public string NumDocumento { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal Valor { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public string Historico { get { return Obter<string>(); } set { Atribuir(value); } }
		public bool Cancelado { get { return Obter<bool>(); } set { Atribuir(value); } }
		/// <summary>
		/// Holds the Sequencial property's name as text. It spells that name exactly, so it goes
		/// stale if the property is renamed without it.
		/// </summary>
		public const string Sequencial_Name = "Sequencial";
	}

	public class MovimentosCCAgenteComercial : TelosPersistentCollection<MovimentoCCAgenteComercial>
	{
		public MovimentosCCAgenteComercial(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByNumDocumento(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByAgenteComercialMovimento(params object[] argumentos) { Filtrar(argumentos); }
	}
}
