using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.ControleSv
{
	/// <summary>
	/// Clients.
	/// </summary>
	public class ControleCliente : TelosControlSv
	{
		public ControleCliente(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// The client with this id, or null.
		/// </summary>
		public Cliente ObterCliente(int idCliente)
		{
			Cliente cliente = new Cliente(this.telosPb);
			if (cliente.Exists(idCliente))
			{
				return cliente;
			}
			return null;
		}
	}
}
