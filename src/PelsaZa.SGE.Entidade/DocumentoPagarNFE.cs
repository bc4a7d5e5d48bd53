/*
 * Declares a link record between a payable Documento and the NotaFiscalEntrada it came from, and a
 * collection that filters by invoice and selects on the payable.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// The link between a payable and the incoming invoice it came from.
	/// </summary>
	public class DocumentoPagarNFE : TelosPersistentObject
	{
		public DocumentoPagarNFE(TelosPersistenceBroker tpb) : base(tpb) { }

		public Documento DocPagar { get { return Referencia<Documento>(); } set { Atribuir(value); } }
		public NotaFiscalEntrada NFEOrigem { get { return Referencia<NotaFiscalEntrada>(); } set { Atribuir(value); } }

		/// <summary>
		/// Names the DocPagar field as a string, so it has to match the property name.
		/// </summary>
		public const string DocPagar_Name = "DocPagar";
	}

	public class DocumentosPagarNFE : TelosPersistentCollection<DocumentoPagarNFE>
	{
		public DocumentosPagarNFE(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByNFEOrigem(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectDocPagar(params object[] argumentos) { Selecionar(argumentos); }
	}
}
