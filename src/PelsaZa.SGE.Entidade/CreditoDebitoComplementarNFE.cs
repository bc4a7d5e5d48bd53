/*
 * Declares a credit or debit line of an incoming invoice and its collection. Unlike the
 * outgoing-invoice lines, it keeps its own type code and description as text instead of pointing
 * at a CreditoDebitoComplementar kind.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A complementary credit ("C") or debit ("D") of an incoming invoice.
	/// </summary>
	public class CreditoDebitoComplementarNFE : TelosPersistentObject
	{
		public CreditoDebitoComplementarNFE(TelosPersistenceBroker tpb) : base(tpb) { }

		public NotaFiscalEntrada NotaFiscalEntrada { get { return Referencia<NotaFiscalEntrada>(); } set { Atribuir(value); } }
		/// <summary>
		/// FilterByTipoCreditoDebito can split an invoice's lines into credits and debits by this
		/// code.
		/// </summary>
		public string TipoCreditoDebito { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal Valor { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public bool SomarTotalProdutosImpressao { get { return Obter<bool>(); } set { Atribuir(value); } }
		/// <summary>
		/// Field name as a string literal, kept equal to the Valor property name.
		/// </summary>
		public const string Valor_Name = "Valor";
	}

	public class CreditosDebitosComplementaresNFE : TelosPersistentCollection<CreditoDebitoComplementarNFE>
	{
		public CreditosDebitosComplementaresNFE(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByNotaFiscalEntrada(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByTipoCreditoDebito(params object[] argumentos) { Filtrar(argumentos); }
	}
}
