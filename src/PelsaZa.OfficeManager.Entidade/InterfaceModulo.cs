using Telos.Server.Persistence;

namespace PelsaZa.OfficeManager.Entidade
{
	/// <summary>
	/// An interface from one module of the system to another, enabled or not.
	/// </summary>
	public class InterfaceModulo : TelosPersistentObject
	{
		public InterfaceModulo(TelosPersistenceBroker tpb) : base(tpb) { }

		public string ModuloOrigem { get { return Obter<string>(); } set { Atribuir(value); } }
		public string ModuloDestino { get { return Obter<string>(); } set { Atribuir(value); } }
		public bool Ativa { get { return Obter<bool>(); } set { Atribuir(value); } }
	}
}
