using Telos.Server.Persistence;

namespace PelsaZa.OfficeManager.Entidade
{
	/// <summary>
	/// A city, with its IBGE code and its state.
	/// </summary>
	public class Cidade : TelosPersistentObject
	{
		public Cidade(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Nome { get { return Obter<string>(); } set { Atribuir(value); } }
		public string CodigoIBGE { get { return Obter<string>(); } set { Atribuir(value); } }
		public Estado EstadoMunicipio { get { return Referencia<Estado>(); } set { Atribuir(value); } }
	}
}
