/*
 * Persists a company's tax-substitute registration for one destination state. The row holds the
 * company and state references and keeps the registration number as text, and it has no collection
 * type.
 */
using Telos.Server.Persistence;
using PelsaZa.OfficeManager.Entidade;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A company's tax-substitute state registration (InscEstSubstTrib) in another state.
	/// </summary>
	public class InfSubstTributaria : TelosPersistentObject
	{
		public InfSubstTributaria(TelosPersistenceBroker tpb) : base(tpb) { }

		public Empresa EmpresaSubstituicao { get { return Referencia<Empresa>(); } set { Atribuir(value); } }
		public Estado EstadoDestino { get { return Referencia<Estado>(); } set { Atribuir(value); } }
		public string InscEstSubstTrib { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
