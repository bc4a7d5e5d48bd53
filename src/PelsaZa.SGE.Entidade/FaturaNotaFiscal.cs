/*
 * Joins a bill to one outgoing invoice through two references, so that a bill can list many
 * invoices. Its collection type adds no query helpers of its own.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An outgoing invoice of a fatura.
	/// </summary>
	public class FaturaNotaFiscal : TelosPersistentObject
	{
		public FaturaNotaFiscal(TelosPersistenceBroker tpb) : base(tpb) { }

		public Fatura FaturaNota { get { return Referencia<Fatura>(); } set { Atribuir(value); } }
		public NotaFiscalSaida NotaFiscal { get { return Referencia<NotaFiscalSaida>(); } set { Atribuir(value); } }
	}

	public class FaturasNotaFiscal : TelosPersistentCollection<FaturaNotaFiscal>
	{
		public FaturasNotaFiscal(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
