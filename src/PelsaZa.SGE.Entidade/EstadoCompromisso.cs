using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// The state of a payment commitment, found by its code ("PD" pending, ...).
	/// </summary>
	public class EstadoCompromisso : TelosPersistentObject
	{
		public EstadoCompromisso(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Nome { get { return Obter<string>(); } set { Atribuir(value); } }

		/// <summary>
		/// Finds the state by its code (the value a commitment holds) and loads it.
		/// </summary>
		public bool Exists(string codigo)
		{
			this.Codigo = codigo;
			return this.Exists();
		}
	}
}
