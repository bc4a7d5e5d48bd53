using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv
{
	/// <summary>
	/// Groups of materials, a tree whose Estrutura holds each group's path from the root.
	/// </summary>
	public class ControleGrupoMaterial : TelosControlSv
	{
		public ControleGrupoMaterial(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// A set, not loaded, of the groups with these ids and all their descendants: those whose
		/// Estrutura starts with one of theirs. Callers may add filters and join it.
		/// </summary>
		public GruposMateriais ObterGrupoComDescendentes(int[] idsGrupos)
		{
			GruposMateriais grupos = new GruposMateriais(this.telosPb);
			for (int i = 0; i < idsGrupos.Length; i++)
			{
				GrupoMateriais grupo = new GrupoMateriais(this.telosPb);
				grupo.Load(idsGrupos[i]);
				grupos.FilterByEstrutura(0, i == 0 ? "" : "OR", i == 0 ? 1 : 0, "like", grupo.Estrutura + "%", i == idsGrupos.Length - 1 ? 1 : 0);
			}
			return grupos;
		}
	}
}
