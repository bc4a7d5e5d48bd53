using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A payment forecast of a purchase order: an instalment of what it still has to receive.
	/// </summary>
	public class PrevisaoPagamento : TelosPersistentObject
	{
		public PrevisaoPagamento(TelosPersistenceBroker tpb) : base(tpb) { }

		public OrdemCompra OrdemCompraPrevisao { get { return Referencia<OrdemCompra>(); } set { Atribuir(value); } }
		public int Parcela { get { return Obter<int>(); } set { Atribuir(value); } }
		public DateTime DataPrevisao { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public decimal Valor { get { return Obter<decimal>(); } set { Atribuir(value); } }
	}

	public class PrevisoesPagamento : TelosPersistentCollection<PrevisaoPagamento>
	{
		public PrevisoesPagamento(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByOrdemCompraPrevisao(params object[] argumentos) { Filtrar(argumentos); }
	}
}
