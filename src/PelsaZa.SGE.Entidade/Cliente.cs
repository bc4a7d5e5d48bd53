/*
 * Declares a client record and its collection. The client points at a Pessoa from the
 * OfficeManager entities, keeps its own numeric code, and stores a billing address whose city and
 * state are references rather than text. Receivables in DocumentosReceber point back at clients.
 * The collection can filter by id or by the linked person.
 */
using Telos.Server.Persistence;
using PelsaZa.OfficeManager.Entidade;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A client: its person, SUFRAMA code, due-date rules (business days, weekday) and billing
	/// (cobrança) address.
	/// </summary>
	public class Cliente : TelosPersistentObject
	{
		public Cliente(TelosPersistenceBroker tpb) : base(tpb) { }

		public Pessoa PessoaCliente { get { return Referencia<Pessoa>(); } set { Atribuir(value); } }
		public int CodigoCliente { get { return Obter<int>(); } set { Atribuir(value); } }
		public string CodigoSuframa { get { return Obter<string>(); } set { Atribuir(value); } }
		public string NaturezaCliente { get { return Obter<string>(); } set { Atribuir(value); } }
		public int DiasUteisVencimento { get { return Obter<int>(); } set { Atribuir(value); } }
		/// <summary>
		/// Stored as a plain int; this class neither checks its range nor says how the number maps
		/// to a weekday, and the same holds for the business-day count above.
		/// </summary>
		public int DiaEspecialVencSemana { get { return Obter<int>(); } set { Atribuir(value); } }
		public string LogradouroCobranca { get { return Obter<string>(); } set { Atribuir(value); } }
		public string NumeroCobranca { get { return Obter<string>(); } set { Atribuir(value); } }
		public string ComplementoCobranca { get { return Obter<string>(); } set { Atribuir(value); } }
		public string BairroCobranca { get { return Obter<string>(); } set { Atribuir(value); } }
		public string CEPCobranca { get { return Obter<string>(); } set { Atribuir(value); } }
		public Cidade CidadeCobranca { get { return Referencia<Cidade>(); } set { Atribuir(value); } }
		public Estado EstadoCobranca { get { return Referencia<Estado>(); } set { Atribuir(value); } }
		public CategoriaCliente CategoriaClienteCliente { get { return Referencia<CategoriaCliente>(); } set { Atribuir(value); } }
	}

	public class Clientes : TelosPersistentCollection<Cliente>
	{
		public Clientes(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByAutoId(params object[] argumentos) { Filtrar(argumentos); }
		/// <summary>
		/// Both filters hand their arguments to Filtrar unchanged; FilterByPessoaCliente is the
		/// query named for finding the client of a given person.
		/// </summary>
		public void FilterByPessoaCliente(params object[] argumentos) { Filtrar(argumentos); }
	}
}
