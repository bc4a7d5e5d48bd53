/*
 * Maps a sales order's service item to persisted fields. Each property reads through the base
 * class's Obter and writes through Atribuir, and AutoID passes straight to the inherited AutoId.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A service item of a sales order.
	/// </summary>
	public class ItemPedidoServico : TelosPersistentObject
	{
		public ItemPedidoServico(TelosPersistenceBroker tpb) : base(tpb) { }

		public int AutoID { get { return AutoId; } set { AutoId = value; } }
		public decimal QtdFaturada { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal QuantidadeFaturadaNF { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public string SituacaoFaturamentoItemPedido { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
