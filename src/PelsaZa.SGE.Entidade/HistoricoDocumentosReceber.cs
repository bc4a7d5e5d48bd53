/*
 * Persists one history entry for a receivable, holding the receivable, a timestamp, a text and the
 * responsible person. The payable history has a method that creates and saves its entry, but no
 * method here does either, so both are left to the caller.
 */
using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A history entry of a receivable.
	/// </summary>
	public class HistoricoDocumentosReceber : TelosPersistentObject
	{
		public HistoricoDocumentosReceber(TelosPersistenceBroker tpb) : base(tpb) { }

		public DocumentosReceber DocumentoReceberHistorico { get { return Referencia<DocumentosReceber>(); } set { Atribuir(value); } }
		public DateTime DataHora { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public string DescricaoHistorico { get { return Obter<string>(); } set { Atribuir(value); } }
		public Responsavel ResponsavelHistorico { get { return Referencia<Responsavel>(); } set { Atribuir(value); } }
	}
}
