/*
 * A persistent driver record whose only data is a Pessoa reference, read and written through the
 * base class.
 */
using PelsaZa.OfficeManager.Entidade;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// A truck driver.
	/// </summary>
	public class Motorista : TelosPersistentObject
	{
		public Motorista(TelosPersistenceBroker tpb) : base(tpb) { }

		public Pessoa PessoaMotorista { get { return Referencia<Pessoa>(); } set { Atribuir(value); } }
	}
}
