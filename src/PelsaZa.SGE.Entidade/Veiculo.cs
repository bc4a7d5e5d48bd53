/*
 * Holds a vehicle's plate, its make and a reference to a Cidade, a type from the OfficeManager
 * entity namespace imported here.
 */
using PelsaZa.OfficeManager.Entidade;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A vehicle that carries the goods.
	/// </summary>
	public class Veiculo : TelosPersistentObject
	{
		public Veiculo(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Placa { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Marca { get { return Obter<string>(); } set { Atribuir(value); } }
		public Cidade Cidade { get { return Referencia<Cidade>(); } set { Atribuir(value); } }
	}
}
