/*
 * Declares a client category record whose only own field is a string code, read through Obter and
 * written through Atribuir.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A category of clients.
	/// </summary>
	public class CategoriaCliente : TelosPersistentObject
	{
		public CategoriaCliente(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
