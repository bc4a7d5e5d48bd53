/*
 * Stores, against an incoming invoice, measures (Metragem, densities, Umidade), three text codes
 * and references to a driver, a GuiaAmbiental, a ClasseCarvao and a supplier invoice. The
 * ReplicasDadosFiscaisTickets collection's filter and select methods add nothing of their own:
 * each passes its arguments unchanged to the base Filtrar or Selecionar.
 */
using PelsaZa.SGE.Entidade;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// The fiscal data of a ticket replicated on an incoming invoice.
	/// </summary>
	public class ReplicaDadosFiscaisTicket : TelosPersistentObject
	{
		public ReplicaDadosFiscaisTicket(TelosPersistenceBroker tpb) : base(tpb) { }

		public NotaFiscalEntrada NFEntrada { get { return Referencia<NotaFiscalEntrada>(); } set { Atribuir(value); } }
		public decimal Metragem { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Densidade { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal DensidadeSeca { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Umidade { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public string NumeroAPEF { get { return Obter<string>(); } set { Atribuir(value); } }
		public string ProcessoDesmate { get { return Obter<string>(); } set { Atribuir(value); } }
		public string SeloIEF { get { return Obter<string>(); } set { Atribuir(value); } }
		/// <summary>
		/// Holds the NFEntrada property's name as text, so it has to change together with that
		/// property.
		/// </summary>
		public const string NFEntrada_Name = "NFEntrada";
		public Motorista Motorista { get { return Referencia<Motorista>(); } set { Atribuir(value); } }
		public GuiaAmbiental Guia { get { return Referencia<GuiaAmbiental>(); } set { Atribuir(value); } }
		public ClasseCarvao ClasseCarvaoRecebido { get { return Referencia<ClasseCarvao>(); } set { Atribuir(value); } }
		public NotaFiscalFornecedor NFFornecedor { get { return Referencia<NotaFiscalFornecedor>(); } set { Atribuir(value); } }
	}

	public class ReplicasDadosFiscaisTickets : TelosPersistentCollection<ReplicaDadosFiscaisTicket>
	{
		public ReplicasDadosFiscaisTickets(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// The method name adds no field or condition, so the caller's arguments alone decide the
		/// filter.
		/// </summary>
		public void FilterByNFEntrada(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectMetragem(params object[] argumentos) { Selecionar(argumentos); }
	}
}
