/*
 * Maps a sales order with its number, a billed flag, text fields and the client reference, plus a
 * collection type with no helpers of its own.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A sales order.
	/// </summary>
	public class Pedido : TelosPersistentObject
	{
		public Pedido(TelosPersistenceBroker tpb) : base(tpb) { }

		public bool Faturado { get { return Obter<bool>(); } set { Atribuir(value); } }
		public int Numero { get { return Obter<int>(); } set { Atribuir(value); } }
		/// <summary>
		/// OrdemCompra here is free text, not a reference to the OrdemCompra type.
		/// </summary>
		public string OrdemCompra { get { return Obter<string>(); } set { Atribuir(value); } }
		public string PedidoAgenteComercial { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Redespacho { get { return Obter<string>(); } set { Atribuir(value); } }
		public Cliente ClientePedido { get { return Referencia<Cliente>(); } set { Atribuir(value); } }
	}

	public class Pedidos : TelosPersistentCollection<Pedido>
	{
		public Pedidos(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
