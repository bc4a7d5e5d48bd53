/*
 * Stores a numbered record with its Metragem, the incoming invoice it generated and two Credor
 * references. The Tickets collection's filter and select methods pass their arguments unchanged to
 * the base Filtrar and Selecionar.
 */
using PelsaZa.SGE.Entidade;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// A weighing ticket.
	/// </summary>
	public class Ticket : TelosPersistentObject
	{
		public Ticket(TelosPersistenceBroker tpb) : base(tpb) { }

		public NotaFiscalEntrada NFGerada { get { return Referencia<NotaFiscalEntrada>(); } set { Atribuir(value); } }
		/// <summary>
		/// FornecedorCarvao and Cotista have the same type, Credor, and nothing here stops both
		/// from referring to the same creditor.
		/// </summary>
		public Credor FornecedorCarvao { get { return Referencia<Credor>(); } set { Atribuir(value); } }
		public Credor Cotista { get { return Referencia<Credor>(); } set { Atribuir(value); } }
		public int Numero { get { return Obter<int>(); } set { Atribuir(value); } }
		public decimal Metragem { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// Holds the NFGerada property's name as text, so it has to change together with that
		/// property.
		/// </summary>
		public const string NFGerada_Name = "NFGerada";
	}

	public class Tickets : TelosPersistentCollection<Ticket>
	{
		public Tickets(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByFornecedorCarvao(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByNFGerada(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectMetragem(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectNumero(params object[] argumentos) { Selecionar(argumentos); }
	}
}
