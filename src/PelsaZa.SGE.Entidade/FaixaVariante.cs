/*
 * Stores the minimum and maximum of one element for a product variant, in the same shape as the
 * material ranges. Its collection can only be filtered by its variant.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A chemical range of a product variant: the minimum and maximum of one element.
	/// </summary>
	public class FaixaVariante : TelosPersistentObject
	{
		public FaixaVariante(TelosPersistenceBroker tpb) : base(tpb) { }

		public ElementoQuimico ElementoFaixaVariante { get { return Referencia<ElementoQuimico>(); } set { Atribuir(value); } }
		public decimal Minimo { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Maximo { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public Variante VarianteFaixa { get { return Referencia<Variante>(); } set { Atribuir(value); } }
	}

	public class FaixasVariante : TelosPersistentCollection<FaixaVariante>
	{
		public FaixasVariante(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Passes the argument array straight to the base filter; no other query helper is declared
		/// for these ranges.
		/// </summary>
		public void FilterByVarianteFaixa(params object[] argumentos) { Filtrar(argumentos); }
	}
}
