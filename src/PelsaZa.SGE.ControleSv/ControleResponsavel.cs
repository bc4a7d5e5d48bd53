using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.ControleSv
{
	/// <summary>
	/// The system's users.
	/// </summary>
	public class ControleResponsavel : TelosControlSv
	{
		public ControleResponsavel(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// The user with this id, or null.
		/// </summary>
		public Responsavel ObterResponsavel(int idResponsavel)
		{
			Responsavel responsavel = new Responsavel(this.telosPb);
			if (responsavel.Exists(idResponsavel))
			{
				return responsavel;
			}
			return null;
		}
	}
}
