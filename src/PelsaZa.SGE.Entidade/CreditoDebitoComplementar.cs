/*
 * Declares a kind of complementary credit or debit, identified by a string code, and a collection
 * that filters by that code; CreditoDebitoComplementarNFS refers to these kinds for outgoing
 * invoices.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A kind of complementary credit or debit.
	/// </summary>
	public class CreditoDebitoComplementar : TelosPersistentObject
	{
		public CreditoDebitoComplementar(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class CreditosDebitosComplementares : TelosPersistentCollection<CreditoDebitoComplementar>
	{
		public CreditosDebitosComplementares(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByCodigo(params object[] argumentos) { Filtrar(argumentos); }
	}
}
