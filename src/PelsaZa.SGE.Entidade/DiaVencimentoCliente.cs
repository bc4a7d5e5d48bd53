/*
 * Stores the days of the month on which a client's receivables may fall due. Each row pairs a
 * client with one day. The collection class narrows rows to a client and orders them by day,
 * handing its arguments straight to the base Filtrar and Ordenar.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A day of the month on which a client's receivables may fall due.
	/// </summary>
	public class DiaVencimentoCliente : TelosPersistentObject
	{
		public DiaVencimentoCliente(TelosPersistenceBroker tpb) : base(tpb) { }

		public Cliente ClienteVencimento { get { return Referencia<Cliente>(); } set { Atribuir(value); } }
		/// <summary>
		/// A plain int, with no check that it falls within 1 to 31.
		/// </summary>
		public int DiaVencimento { get { return Obter<int>(); } set { Atribuir(value); } }
	}

	public class DiasVencimentosCliente : TelosPersistentCollection<DiaVencimentoCliente>
	{
		public DiasVencimentosCliente(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByClienteVencimento(params object[] argumentos) { Filtrar(argumentos); }
		public void SortByDiaVencimento(params object[] argumentos) { Ordenar(argumentos); }
	}
}
