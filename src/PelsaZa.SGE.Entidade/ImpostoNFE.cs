/*
 * Persists one withheld tax on an incoming invoice, linking the invoice and the tax definition and
 * holding the rate, base and amount. A collection comes with it that filters these rows by
 * invoice.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A tax withheld on an incoming invoice.
	/// </summary>
	public class ImpostoNFE : TelosPersistentObject
	{
		public ImpostoNFE(TelosPersistenceBroker tpb) : base(tpb) { }

		public NotaFiscalEntrada NFEOrigem { get { return Referencia<NotaFiscalEntrada>(); } set { Atribuir(value); } }
		public ImpostoNaFonte ImpostoNota { get { return Referencia<ImpostoNaFonte>(); } set { Atribuir(value); } }
		/// <summary>
		/// The rate, base share, base value and amount are each stored as given. None is computed
		/// from the others here, so keeping them consistent falls to whoever sets them.
		/// </summary>
		public decimal Percentual { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal PercentualBaseCalculo { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorBaseCalculo { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Valor { get { return Obter<decimal>(); } set { Atribuir(value); } }
	}

	public class ImpostosNFE : TelosPersistentCollection<ImpostoNFE>
	{
		public ImpostosNFE(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByNFEOrigem(params object[] argumentos) { Filtrar(argumentos); }
	}
}
