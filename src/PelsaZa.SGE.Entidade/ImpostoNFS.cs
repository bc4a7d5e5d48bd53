/*
 * Persists one tax on an outgoing invoice, pointing to the tax definition and to the invoice. Its
 * collection filters by either of these and can select the rate or the amount.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A tax of an outgoing invoice.
	/// </summary>
	public class ImpostoNFS : TelosPersistentObject
	{
		public ImpostoNFS(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Unlike the incoming-invoice tax, this row keeps no base-of-calculation fields, and
		/// Percentual and Valor are stored independently with no derivation here.
		/// </summary>
		public decimal Percentual { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Valor { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public ImpostoNaFonte ImpostoNota { get { return Referencia<ImpostoNaFonte>(); } set { Atribuir(value); } }
		public NotaFiscalSaida NFSOrigem { get { return Referencia<NotaFiscalSaida>(); } set { Atribuir(value); } }
	}

	public class ImpostosNFS : TelosPersistentCollection<ImpostoNFS>
	{
		public ImpostosNFS(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByImpostoNota(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByNFSOrigem(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectPercentual(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectValor(params object[] argumentos) { Selecionar(argumentos); }
	}
}
