/*
 * Stores the results pre-entries of an outgoing invoice: each links a NotaFiscalSaida to a results
 * account and centre, with a value, a history and a company filter. Unlike the incoming-invoice
 * version, the collection PreLancsNFSApuracao declares no filter method of its own, so it offers
 * only what its persistence base class offers.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A results (apuração) pre-entry of an outgoing invoice: account, centre and value.
	/// </summary>
	public class PreLancNFSApuracao : TelosPersistentObject
	{
		public PreLancNFSApuracao(TelosPersistenceBroker tpb) : base(tpb) { }

		public NotaFiscalSaida DocumentoApuracao { get { return Referencia<NotaFiscalSaida>(); } set { Atribuir(value); } }
		public ContaApuracao ContaApuracao { get { return Referencia<ContaApuracao>(); } set { Atribuir(value); } }
		public CentroApuracao CentroApuracao { get { return Referencia<CentroApuracao>(); } set { Atribuir(value); } }
		public string FiltroEmpresa { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal Valor { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public string Historico { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class PreLancsNFSApuracao : TelosPersistentCollection<PreLancNFSApuracao>
	{
		public PreLancsNFSApuracao(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
