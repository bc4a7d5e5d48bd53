/*
 * Persists a bill header holding its number, issue date, client and payment condition, and exposes
 * the bill's linked outgoing-invoice rows as a child collection.
 */
using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A fatura: the bill grouping outgoing invoices of a client.
	/// </summary>
	public class Fatura : TelosPersistentObject
	{
		public Fatura(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Exposes the base AutoId under this name, both readable and writable.
		/// </summary>
		public int AutoID { get { return AutoId; } set { AutoId = value; } }
		public int Numero { get { return Obter<int>(); } set { Atribuir(value); } }
		public DateTime DataEmissao { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public Cliente ClienteFatura { get { return Referencia<Cliente>(); } set { Atribuir(value); } }
		public CondicaoPagamento CondicaoPagamentoFatura { get { return Referencia<CondicaoPagamento>(); } set { Atribuir(value); } }
		/// <summary>
		/// The string equals the name of the FaturaNota property on FaturaNotaFiscal, which is the
		/// reference each row holds back to a bill.
		/// </summary>
		public FaturasNotaFiscal NotasFiscaisFatura { get { return Colecao<FaturasNotaFiscal>("FaturaNota"); } }
	}
}
