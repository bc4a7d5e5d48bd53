using Telos.Server.Persistence;

namespace PelsaZa.OfficeManager.Entidade
{
	/// <summary>
	/// The system's global parameters (one row, read with Load()).
	/// </summary>
	public class ParametroGlobal : TelosPersistentObject
	{
		public ParametroGlobal(TelosPersistenceBroker tpb) : base(tpb) { }

		public string VersaoBase { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
