/*
 * Maps a material, with a reference to its group, and a collection of materials that can be
 * filtered and projected. The collection's four helpers pass their arguments unchanged to the base
 * Filtrar or Selecionar, and PsFormat gives the text the reports show.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A material.
	/// </summary>
	public class Material : TelosPersistentObject
	{
		public Material(TelosPersistenceBroker tpb) : base(tpb) { }

		public GrupoMateriais Grupo { get { return Referencia<GrupoMateriais>(); } set { Atribuir(value); } }
		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Abreviatura { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Modelo { get { return Obter<string>(); } set { Atribuir(value); } }

		/// <summary>
		/// The material as the reports show it: its description.
		/// </summary>
		public override string PsFormat()
		{
			return this.Descricao;
		}
	}

	public class Materiais : TelosPersistentCollection<Material>
	{
		public Materiais(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// The FilterBy methods hand their arguments to Filtrar and the Select methods hand theirs
		/// to Selecionar, without checking them.
		/// </summary>
		public void FilterByAutoId(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByGrupo(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectCodigo(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectDescricao(params object[] argumentos) { Selecionar(argumentos); }
	}
}
