/*
 * Declares a creditor category record with a description, and a collection whose one query passes
 * its arguments to Filtrar; Credor refers to these categories, and Credores can filter by them.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A category of creditors.
	/// </summary>
	public class CategoriaCredor : TelosPersistentObject
	{
		public CategoriaCredor(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class CategoriasCredores : TelosPersistentCollection<CategoriaCredor>
	{
		public CategoriasCredores(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByAutoId(params object[] argumentos) { Filtrar(argumentos); }
	}
}
