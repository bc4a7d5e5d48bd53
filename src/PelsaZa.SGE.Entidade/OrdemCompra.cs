/*
 * Maps a purchase order: its number, the authorising Responsavel, the payment condition and the
 * delivery date. ItemServicoOrdemCompra points back to it through its own OrdemCompra property.
 */
using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A purchase order.
	/// </summary>
	public class OrdemCompra : TelosPersistentObject
	{
		public OrdemCompra(TelosPersistenceBroker tpb) : base(tpb) { }

		public int Numero { get { return Obter<int>(); } set { Atribuir(value); } }
		public Responsavel Autorizante { get { return Referencia<Responsavel>(); } set { Atribuir(value); } }
		public CondicaoPagamento CondicaoPagamentoOrdem { get { return Referencia<CondicaoPagamento>(); } set { Atribuir(value); } }
		public DateTime DataEntrega { get { return Obter<DateTime>(); } set { Atribuir(value); } }
	}
}
