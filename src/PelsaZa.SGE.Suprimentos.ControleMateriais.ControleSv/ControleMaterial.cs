using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv
{
	/// <summary>
	/// Materials.
	/// </summary>
	public class ControleMaterial : TelosControlSv
	{
		public ControleMaterial(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// The material with this id, or null.
		/// </summary>
		public Material ObterMaterial(int idMaterial)
		{
			Material material = new Material(this.telosPb);
			if (material.Exists(idMaterial))
			{
				return material;
			}
			return null;
		}
	}
}
