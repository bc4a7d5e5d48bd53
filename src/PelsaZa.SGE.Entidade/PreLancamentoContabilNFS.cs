/*
 * Records accounting pre-entries of an outgoing invoice. The entity holds only its origin
 * NotaFiscalSaida, and PreLancamentosContabeisNFS restricts the set to one invoice through
 * FilterByNFSOrigem.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An accounting pre-entry of an outgoing invoice.
	/// </summary>
	public class PreLancamentoContabilNFS : TelosPersistentObject
	{
		public PreLancamentoContabilNFS(TelosPersistenceBroker tpb) : base(tpb) { }

		public NotaFiscalSaida NFSOrigem { get { return Referencia<NotaFiscalSaida>(); } set { Atribuir(value); } }
	}

	public class PreLancamentosContabeisNFS : TelosPersistentCollection<PreLancamentoContabilNFS>
	{
		public PreLancamentosContabeisNFS(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByNFSOrigem(params object[] argumentos) { Filtrar(argumentos); }
	}
}
