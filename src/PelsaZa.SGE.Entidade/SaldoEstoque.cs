using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// The stock of a material in a storeroom: its quantity, its total value and the average cost
	/// (total value over quantity).
	/// </summary>
	public class SaldoEstoque : TelosPersistentObject
	{
		public SaldoEstoque(TelosPersistenceBroker tpb) : base(tpb) { }

		public Material MaterialSaldo { get { return Referencia<Material>(); } set { Atribuir(value); } }
		public Almoxarifado AlmoxarifadoSaldo { get { return Referencia<Almoxarifado>(); } set { Atribuir(value); } }
		public decimal Quantidade { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorTotal { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal CustoMedio { get { return Obter<decimal>(); } set { Atribuir(value); } }
	}
}
