/*
 * Records one receipt of money: the amount received against a receivable document and the
 * write-off document it belongs to. Recebimentos can be narrowed by either reference, so callers
 * can list the receipts of one receivable or of one write-off.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A receipt of money.
	/// </summary>
	public class Recebimento : TelosPersistentObject
	{
		public Recebimento(TelosPersistenceBroker tpb) : base(tpb) { }

		public DocumentosReceber DocumentoReceberRecebimento { get { return Referencia<DocumentosReceber>(); } set { Atribuir(value); } }
		public DocumentoBaixa DocumentoBaixaRecebimento { get { return Referencia<DocumentoBaixa>(); } set { Atribuir(value); } }
		public decimal ValorRecebidoRecebimento { get { return Obter<decimal>(); } set { Atribuir(value); } }
	}

	public class Recebimentos : TelosPersistentCollection<Recebimento>
	{
		public Recebimentos(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByDocumentoBaixaRecebimento(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByDocumentoReceberRecebimento(params object[] argumentos) { Filtrar(argumentos); }
	}
}
