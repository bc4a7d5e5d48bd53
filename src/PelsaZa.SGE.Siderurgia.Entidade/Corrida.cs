using PelsaZa.SGE.Entidade;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// A heat of the furnace, whose production attends sales orders.
	/// </summary>
	public class Corrida : TelosPersistentObject
	{
		public Corrida(TelosPersistenceBroker tpb) : base(tpb) { }

		public ItemPedidoProduto ItemPedidoCorrida { get { return Referencia<ItemPedidoProduto>(); } set { Atribuir(value); } }
	}
}
