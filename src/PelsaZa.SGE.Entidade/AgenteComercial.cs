/*
 * Holds a sales agent record and a collection type over such records. Scalar fields read through
 * Obter and write through Atribuir, while the coordinator and creditor links read through
 * Referencia, so one agent can point at another agent as its coordinator.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A sales agent: commission mode ("V" sale, "R" receipt, "B" settled, "SC" none), rate, coordinator.
	/// </summary>
	public class AgenteComercial : TelosPersistentObject
	{
		public AgenteComercial(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
		public string ComissaoAgenteComercial { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal PercComissaoProdutos { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public AgenteComercial Coordenador { get { return Referencia<AgenteComercial>(); } set { Atribuir(value); } }
		public Credor CredorAgenteComercial { get { return Referencia<Credor>(); } set { Atribuir(value); } }
	}

	public class AgentesComerciais : TelosPersistentCollection<AgenteComercial>
	{
		public AgentesComerciais(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// The two query methods only pass their arguments on: FilterByAutoId hands them to Filtrar
		/// and SelectDescricao hands them to Selecionar.
		/// </summary>
		public void FilterByAutoId(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectDescricao(params object[] argumentos) { Selecionar(argumentos); }
	}
}
