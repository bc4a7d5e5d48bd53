/*
 * Declares a receivable and a collection of them. A receivable points at its client, document
 * type, measurement date, sales agent and status record, and holds its dates and amounts. It
 * stores separate commission values and generation moments for the agent and for the agent's
 * coordinator. DocumentoReceberNFS links a receivable back to the outgoing invoice it came from.
 */
using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A receivable (one record, despite the plural name): due date, amounts, status, commissions.
	/// </summary>
	public class DocumentosReceber : TelosPersistentObject
	{
		public DocumentosReceber(TelosPersistenceBroker tpb) : base(tpb) { }

		public string NumeroDocumento { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Serie { get { return Obter<string>(); } set { Atribuir(value); } }
		public string EmpresaDocumento { get { return Obter<string>(); } set { Atribuir(value); } }
		public TipoDocumento TipoDocumentoDocumento { get { return Referencia<TipoDocumento>(); } set { Atribuir(value); } }
		public Cliente ClienteDocumento { get { return Referencia<Cliente>(); } set { Atribuir(value); } }
		public string NaturezaDocumentosReceber { get { return Obter<string>(); } set { Atribuir(value); } }
		public DateTime DataEmissao { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		/// <summary>
		/// Refers to a CronogramaMedicao record, not a DateTime, despite its name.
		/// </summary>
		public CronogramaMedicao DataMedicao { get { return Referencia<CronogramaMedicao>(); } set { Atribuir(value); } }
		public AgenteComercial AgenteComercialDocumento { get { return Referencia<AgenteComercial>(); } set { Atribuir(value); } }
		public DateTime DataVencimentoDocumento { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		/// <summary>
		/// Typed as a non-nullable DateTime, so an unsettled receivable cannot be recognised by a
		/// null value here.
		/// </summary>
		public DateTime DataQuitacao { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public decimal ValorDocumentoReceber { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// ValorDocumentoReceber, TotalaReceber and TotalPrincipalRecebido are stored
		/// independently; this class computes none of them from the others.
		/// </summary>
		public decimal TotalaReceber { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal TotalPrincipalRecebido { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public StatusDocumentosReceber StatusDocumento { get { return Referencia<StatusDocumentosReceber>(); } set { Atribuir(value); } }
		public decimal ValorComissaoAgenteComercial { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// A free-text code kept apart from the coordinator's, so the agent's and the coordinator's
		/// commissions can each carry their own generation moment.
		/// </summary>
		public string MomentoGeracaoComissaoAgCom { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal ValorComissaoCoordenador { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public string MomentoGeracaoComissaoCoord { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	/// <summary>
	/// The collection type is named DocumentosRecebidos, since DocumentosReceber already names the
	/// record type; it declares no query methods.
	/// </summary>
	public class DocumentosRecebidos : TelosPersistentCollection<DocumentosReceber>
	{
		public DocumentosRecebidos(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
