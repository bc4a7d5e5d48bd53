/*
 * Stores a payment condition's instalments, each a row referring to its condition with a day count
 * and a share. The collection class gathers a condition's instalments by passing its arguments to
 * the base Filtrar.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An instalment of a payment condition: days after billing and its share (a fraction).
	/// </summary>
	public class ParcelaCondicaoPagamento : TelosPersistentObject
	{
		public ParcelaCondicaoPagamento(TelosPersistenceBroker tpb) : base(tpb) { }

		public CondicaoPagamento CondicaoPgto { get { return Referencia<CondicaoPagamento>(); } set { Atribuir(value); } }
		public int NumeroDias { get { return Obter<int>(); } set { Atribuir(value); } }
		/// <summary>
		/// A fraction, not a percent: two instalments splitting a bill evenly would each hold 0.5,
		/// not 50.
		/// </summary>
		public decimal Percentual { get { return Obter<decimal>(); } set { Atribuir(value); } }
	}

	public class ParcelasCondicaoPagamento : TelosPersistentCollection<ParcelaCondicaoPagamento>
	{
		public ParcelasCondicaoPagamento(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByCondicaoPgto(params object[] argumentos) { Filtrar(argumentos); }
	}
}
