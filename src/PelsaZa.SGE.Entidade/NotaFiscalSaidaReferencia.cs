/*
 * Links an outgoing invoice (NFSOrigem) to another outgoing invoice it refers to, with a
 * collection type for these rows.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An invoice that an outgoing invoice refers to.
	/// </summary>
	public class NotaFiscalSaidaReferencia : TelosPersistentObject
	{
		public NotaFiscalSaidaReferencia(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// NotaFiscalSaida.NotasFiscaisReferenciadas loads these rows by the name NFSOrigem.
		/// </summary>
		public NotaFiscalSaida NFSOrigem { get { return Referencia<NotaFiscalSaida>(); } set { Atribuir(value); } }
		public NotaFiscalSaida NotaFiscalReferencia { get { return Referencia<NotaFiscalSaida>(); } set { Atribuir(value); } }
	}

	public class NotasFiscaisSaidaReferencia : TelosPersistentCollection<NotaFiscalSaidaReferencia>
	{
		public NotasFiscaisSaidaReferencia(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
