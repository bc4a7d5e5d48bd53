/*
 * Declares a credit or debit line of an outgoing invoice and its collection. Each line points at
 * its NotaFiscalSaida and at a CreditoDebitoComplementar kind, which carries the code, and holds
 * only its own amount; the collection filters by either reference.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A complementary credit or debit of an outgoing invoice.
	/// </summary>
	public class CreditoDebitoComplementarNFS : TelosPersistentObject
	{
		public CreditoDebitoComplementarNFS(TelosPersistenceBroker tpb) : base(tpb) { }

		public NotaFiscalSaida NotaFiscalSaida { get { return Referencia<NotaFiscalSaida>(); } set { Atribuir(value); } }
		public decimal Valor { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public CreditoDebitoComplementar CreditoDebitoComplementar { get { return Referencia<CreditoDebitoComplementar>(); } set { Atribuir(value); } }
	}

	public class CreditosDebitosComplementaresNFS : TelosPersistentCollection<CreditoDebitoComplementarNFS>
	{
		public CreditosDebitosComplementaresNFS(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByCreditoDebitoComplementar(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByNotaFiscalSaida(params object[] argumentos) { Filtrar(argumentos); }
	}
}
