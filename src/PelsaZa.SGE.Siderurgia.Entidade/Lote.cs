using PelsaZa.SGE.Entidade;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// A production lot, with its balance, whose production attends sales orders.
	/// </summary>
	public class Lote : TelosPersistentObject
	{
		public Lote(TelosPersistenceBroker tpb) : base(tpb) { }

		public decimal Saldo { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public ItemPedidoProduto ItemPedidoLote { get { return Referencia<ItemPedidoProduto>(); } set { Atribuir(value); } }
	}
}
