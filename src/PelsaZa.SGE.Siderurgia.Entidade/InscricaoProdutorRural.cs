/*
 * Holds a rural producer's registration number for a charcoal supplier at one origin address. It
 * links a Credor to an Endereco from the OfficeManager entities. InscricoesProdutoresRurais can be
 * narrowed by origin address or by supplier, each through Filtrar, so callers can find the
 * registrations of one supplier or of one address.
 */
using PelsaZa.OfficeManager.Entidade;
using PelsaZa.SGE.Entidade;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// A rural producer's state registration for a charcoal supplier at an origin address.
	/// </summary>
	public class InscricaoProdutorRural : TelosPersistentObject
	{
		public InscricaoProdutorRural(TelosPersistenceBroker tpb) : base(tpb) { }

		public Credor FornecedorCarvao { get { return Referencia<Credor>(); } set { Atribuir(value); } }
		public Endereco EnderecoOrigem { get { return Referencia<Endereco>(); } set { Atribuir(value); } }
		public string NumeroInscricao { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class InscricoesProdutoresRurais : TelosPersistentCollection<InscricaoProdutorRural>
	{
		public InscricoesProdutoresRurais(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByEnderecoOrigem(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByFornecedorCarvao(params object[] argumentos) { Filtrar(argumentos); }
	}
}
