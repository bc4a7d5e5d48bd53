using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A company's sales settings: the budget price table and the wholesale client category.
	/// </summary>
	public class ConfiguracaoVendas : TelosPersistentObject
	{
		public ConfiguracaoVendas(TelosPersistenceBroker tpb) : base(tpb) { }

		public Empresa EmpresaConfiguracao { get { return Referencia<Empresa>(); } set { Atribuir(value); } }
		public bool UsarTabelaPrecoOrcamento { get { return Obter<bool>(); } set { Atribuir(value); } }
		public CategoriaCliente CategoriaClienteAtacadista { get { return Referencia<CategoriaCliente>(); } set { Atribuir(value); } }
	}
}
