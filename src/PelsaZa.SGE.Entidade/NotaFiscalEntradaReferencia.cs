/*
 * Links an incoming invoice to another incoming invoice it refers to, one pair per row, and gives
 * the collection type for these rows.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An invoice that an incoming invoice (NotaFiscalEntrada) refers to (NotaFiscalReferencia).
	/// </summary>
	public class NotaFiscalEntradaReferencia : TelosPersistentObject
	{
		public NotaFiscalEntradaReferencia(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// NotaFiscalEntrada names the owner; NotaFiscalEntrada.NotasFiscaisReferenciadas loads
		/// rows by this property's name.
		/// </summary>
		public NotaFiscalEntrada NotaFiscalEntrada { get { return Referencia<NotaFiscalEntrada>(); } set { Atribuir(value); } }
		public NotaFiscalEntrada NotaFiscalReferencia { get { return Referencia<NotaFiscalEntrada>(); } set { Atribuir(value); } }
	}

	public class NotasFiscaisEntradaReferencia : TelosPersistentCollection<NotaFiscalEntradaReferencia>
	{
		public NotasFiscaisEntradaReferencia(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
