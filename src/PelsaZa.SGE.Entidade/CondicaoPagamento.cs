/*
 * Declares a payment condition with a code and a description, the instalments that belong to it,
 * and a collection that selects by code or by description.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A payment condition, with its instalments.
	/// </summary>
	public class CondicaoPagamento : TelosPersistentObject
	{
		public CondicaoPagamento(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
		/// <summary>
		/// Fetches the ParcelasCondicaoPagamento whose CondicaoPgto field refers to this condition;
		/// the property has no setter.
		/// </summary>
		public ParcelasCondicaoPagamento ListaPacelas { get { return Colecao<ParcelasCondicaoPagamento>("CondicaoPgto"); } }
	}

	public class CondicoesPagamento : TelosPersistentCollection<CondicaoPagamento>
	{
		public CondicoesPagamento(TelosPersistenceBroker tpb) : base(tpb) { }

		public void SelectCodigo(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectDescricao(params object[] argumentos) { Selecionar(argumentos); }
	}
}
