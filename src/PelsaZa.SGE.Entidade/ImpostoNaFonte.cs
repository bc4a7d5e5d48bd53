/*
 * Persists the definition of a withheld tax, which the invoice and payable tax rows reference,
 * together with a collection that filters by code.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A tax withheld at source: code, description, law and default rate (a fraction).
	/// </summary>
	public class ImpostoNaFonte : TelosPersistentObject
	{
		public ImpostoNaFonte(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
		public string LeiImposto { get { return Obter<string>(); } set { Atribuir(value); } }
		/// <summary>
		/// The invoice and payable tax rows store their own Percentual, so this value is a default
		/// rather than the rate each of those rows holds.
		/// </summary>
		public decimal PercentualPadrao { get { return Obter<decimal>(); } set { Atribuir(value); } }
	}

	public class ImpostosNaFonte : TelosPersistentCollection<ImpostoNaFonte>
	{
		public ImpostosNaFonte(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByCodigo(params object[] argumentos) { Filtrar(argumentos); }
	}
}
