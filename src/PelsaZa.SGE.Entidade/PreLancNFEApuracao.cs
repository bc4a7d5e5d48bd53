/*
 * Stores the results pre-entries of an incoming invoice and lets callers work with those of one
 * invoice. Each entry references its NotaFiscalEntrada, a results account and a centre, and
 * carries a value, a history and a company filter string. PreLancsNFEApuracao narrows the set by
 * invoice through FilterByDocumentoApuracao.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A results pre-entry of an incoming invoice.
	/// </summary>
	public class PreLancNFEApuracao : TelosPersistentObject
	{
		public PreLancNFEApuracao(TelosPersistenceBroker tpb) : base(tpb) { }

		public NotaFiscalEntrada DocumentoApuracao { get { return Referencia<NotaFiscalEntrada>(); } set { Atribuir(value); } }
		public string FiltroEmpresa { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Historico { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal Valor { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public ContaApuracao ContaApuracao { get { return Referencia<ContaApuracao>(); } set { Atribuir(value); } }
		public CentroApuracao CentroApuracao { get { return Referencia<CentroApuracao>(); } set { Atribuir(value); } }
	}

	public class PreLancsNFEApuracao : TelosPersistentCollection<PreLancNFEApuracao>
	{
		public PreLancsNFEApuracao(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Restricts the collection to the entries of one incoming invoice, handing the arguments
		/// unchanged to Filtrar.
		/// </summary>
		public void FilterByDocumentoApuracao(params object[] argumentos) { Filtrar(argumentos); }
	}
}
