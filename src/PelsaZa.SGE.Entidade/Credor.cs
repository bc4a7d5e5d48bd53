/*
 * Declares a creditor and its collection. A creditor points at a Pessoa for its identity, at a
 * CategoriaCredor, and at the print model for its incoming invoices, and it has its own numeric
 * code. Documento and AgenteComercial refer to creditors.
 */
using PelsaZa.OfficeManager.Entidade;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A creditor: supplier, carrier or agent that the company pays.
	/// </summary>
	public class Credor : TelosPersistentObject
	{
		public Credor(TelosPersistenceBroker tpb) : base(tpb) { }

		public Pessoa PessoaCredor { get { return Referencia<Pessoa>(); } set { Atribuir(value); } }
		public CategoriaCredor CategoriaCredor { get { return Referencia<CategoriaCredor>(); } set { Atribuir(value); } }
		public ModeloImpressaoNF ModeloImpressaoNFEntrada { get { return Referencia<ModeloImpressaoNF>(); } set { Atribuir(value); } }
		public int Codigo { get { return Obter<int>(); } set { Atribuir(value); } }
		public string NaturezaPadrao { get { return Obter<string>(); } set { Atribuir(value); } }

		/// <summary>
		/// The creditor as the listings show it: its person's name.
		/// </summary>
		public override string PsFormat()
		{
			// Falls back to EKey, from the base class, when no person is linked, so a creditor
			// without a PessoaCredor still gets a display value instead of a null dereference.
			return this.PessoaCredor == null ? this.EKey : this.PessoaCredor.Nome;
		}
	}

	public class Credores : TelosPersistentCollection<Credor>
	{
		public Credores(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByAutoId(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByCategoriaCredor(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByCodigo(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByPessoaCredor(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByTelosRgDt(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectCodigo(params object[] argumentos) { Selecionar(argumentos); }
	}
}
