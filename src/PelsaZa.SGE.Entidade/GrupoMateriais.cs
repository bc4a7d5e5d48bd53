/*
 * Persists a material group as a string for its place in the tree plus a description. Its
 * collection can filter by id or by Estrutura, and can select or sort by description.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A group of materials; Estrutura is its place in the tree.
	/// </summary>
	public class GrupoMateriais : TelosPersistentObject
	{
		public GrupoMateriais(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Estrutura { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class GruposMateriais : TelosPersistentCollection<GrupoMateriais>
	{
		public GruposMateriais(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Filters on the base row id, not on Estrutura; like every helper here, it only forwards
		/// its arguments.
		/// </summary>
		public void FilterByAutoId(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByEstrutura(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectDescricao(params object[] argumentos) { Selecionar(argumentos); }
		public void SortByDescricao(params object[] argumentos) { Ordenar(argumentos); }
	}
}
