/*
 * Declares a payable document and its collection. A document points at its creditor, document
 * type, payment condition and authorising person, holds its number, series, dates and amounts, and
 * lists its instalments as Compromisso records that point back at it. DocumentoPagarNFE links a
 * document to the incoming invoice that produced it.
 */
using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A payable: creditor, number, amounts and its payment commitments.
	/// </summary>
	public class Documento : TelosPersistentObject
	{
		public Documento(TelosPersistenceBroker tpb) : base(tpb) { }

		public string FiltroEmpresa { get { return Obter<string>(); } set { Atribuir(value); } }
		public Credor CredorDocumento { get { return Referencia<Credor>(); } set { Atribuir(value); } }
		public TipoDocumento TipoDocDocumento { get { return Referencia<TipoDocumento>(); } set { Atribuir(value); } }
		public string NumeroDocumento { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Serie { get { return Obter<string>(); } set { Atribuir(value); } }
		public string NaturezaDocumento { get { return Obter<string>(); } set { Atribuir(value); } }
		public DateTime DataEmissao { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public DateTime DataRecebimentoDocto { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public decimal ValorDocumento { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Desconto { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// ValorDocumento, Desconto and Total are stored separately; this class does not derive
		/// Total from the other two.
		/// </summary>
		public decimal Total { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public CondicaoPagamento CondicaoPgtoDocumento { get { return Referencia<CondicaoPagamento>(); } set { Atribuir(value); } }
		public Responsavel Autorizantecompromisso { get { return Referencia<Responsavel>(); } set { Atribuir(value); } }
		public string ObsComplementar { get { return Obter<string>(); } set { Atribuir(value); } }
		public bool Cancelado { get { return Obter<bool>(); } set { Atribuir(value); } }
		/// <summary>
		/// Reads the Compromissos whose DocumentoCompromisso field refers to this document, the
		/// same field that FilterByDocumentoCompromisso uses.
		/// </summary>
		public Compromissos ListaCompromissos { get { return Colecao<Compromissos>("DocumentoCompromisso"); } }

		/// <summary>
		/// The document as the reports show it: its number.
		/// </summary>
		public override string PsFormat()
		{
			// Returns the number as stored, which may be null or empty, without the series or the
			// creditor.
			return this.NumeroDocumento;
		}
	}

	public class Documentos : TelosPersistentCollection<Documento>
	{
		public Documentos(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
