using PelsaZa.OfficeManager.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.OfficeManager.ControleSv
{
	/// <summary>
	/// The system's modules and the interfaces between them.
	/// </summary>
	public class ControleSistema : TelosControlSv
	{
		public ControleSistema(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// Whether the interface from one module to another (e.g. "AR" to "FE") is enabled.
		/// </summary>
		public bool InterfaceEstaAtiva(string moduloOrigem, string moduloDestino)
		{
			InterfaceModulo interfaceModulo = new InterfaceModulo(this.telosPb);
			interfaceModulo.ModuloOrigem = moduloOrigem;
			interfaceModulo.ModuloDestino = moduloDestino;
			return interfaceModulo.Exists() && interfaceModulo.Ativa;
		}
	}
}
