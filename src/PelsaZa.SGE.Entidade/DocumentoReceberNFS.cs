/*
 * Declares a link record between a receivable and the outgoing invoice it came from, and a
 * collection that filters by that invoice.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// The link between a receivable and the outgoing invoice it came from.
	/// </summary>
	public class DocumentoReceberNFS : TelosPersistentObject
	{
		public DocumentoReceberNFS(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Points at a DocumentosReceber record, the single-receivable type despite its plural
		/// name.
		/// </summary>
		public DocumentosReceber DocReceber { get { return Referencia<DocumentosReceber>(); } set { Atribuir(value); } }
		public NotaFiscalSaida NFSOrigem { get { return Referencia<NotaFiscalSaida>(); } set { Atribuir(value); } }
		/// <summary>
		/// These two commission amounts are stored on the link as well as on DocumentosReceber;
		/// nothing here keeps the two copies equal.
		/// </summary>
		public decimal ValorComissaoAgenteComercial { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorComissaoCoordenador { get { return Obter<decimal>(); } set { Atribuir(value); } }

		public const string DocReceber_Name = "DocReceber";
	}

	public class DocumentosReceberNFS : TelosPersistentCollection<DocumentoReceberNFS>
	{
		public DocumentosReceberNFS(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByNFSOrigem(params object[] argumentos) { Filtrar(argumentos); }
	}
}
