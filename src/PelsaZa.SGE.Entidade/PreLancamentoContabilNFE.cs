/*
 * Records accounting pre-entries of an incoming invoice, each an amount with a credit account and
 * a debit account. PreLancamentosContabeisNFE can be restricted to one invoice through
 * FilterByNFEOrigem before its entries are loaded.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An accounting pre-entry of an incoming invoice.
	/// </summary>
	public class PreLancamentoContabilNFE : TelosPersistentObject
	{
		public PreLancamentoContabilNFE(TelosPersistenceBroker tpb) : base(tpb) { }

		public NotaFiscalEntrada NFEOrigem { get { return Referencia<NotaFiscalEntrada>(); } set { Atribuir(value); } }
		public decimal Valor { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// Credit and debit are separate references to ContaContabil, so swapping them reverses the
		/// direction of the entry.
		/// </summary>
		public ContaContabil ContaCredito { get { return Referencia<ContaContabil>(); } set { Atribuir(value); } }
		public ContaContabil ContaDebito { get { return Referencia<ContaContabil>(); } set { Atribuir(value); } }
	}

	public class PreLancamentosContabeisNFE : TelosPersistentCollection<PreLancamentoContabilNFE>
	{
		public PreLancamentosContabeisNFE(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByNFEOrigem(params object[] argumentos) { Filtrar(argumentos); }
	}
}
