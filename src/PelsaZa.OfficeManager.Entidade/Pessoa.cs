/*
 * A Pessoa entity whose fields go through the base class's Obter, Referencia and Atribuir. The
 * address is a reference, and the phones are a Telefones collection taken through Colecao.
 * TelefonesDaPessoa walks that collection to build one text. Pessoas, its collection, passes each
 * filter, select and sort method's arguments unchanged to Filtrar, Selecionar or Ordenar.
 */
using System.Text;
using Telos.Server.Persistence;

namespace PelsaZa.OfficeManager.Entidade
{
	/// <summary>
	/// A person ("F") or company ("J"): name, documents, address and phones.
	/// </summary>
	public class Pessoa : TelosPersistentObject
	{
		public Pessoa(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Tipo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Nome { get { return Obter<string>(); } set { Atribuir(value); } }
		public string RazaoSocial { get { return Obter<string>(); } set { Atribuir(value); } }
		public string CNP { get { return Obter<string>(); } set { Atribuir(value); } }
		public string InscrEstadual { get { return Obter<string>(); } set { Atribuir(value); } }
		public string InscrMunicipal { get { return Obter<string>(); } set { Atribuir(value); } }
		public Endereco EnderecoPessoa { get { return Referencia<Endereco>(); } set { Atribuir(value); } }
		public Telefones TelefonesPessoa { get { return Colecao<Telefones>("PessoaTelefone"); } }
		public const string Nome_Name = "Nome";

		/// <summary>
		/// The person's phones as one text, "(DDD) número" when comDDD, separated by " / " or one
		/// per line when umPorLinha; only the first phone when apenasPrimeiro.
		/// </summary>
		public string TelefonesDaPessoa(bool comDDD, bool apenasPrimeiro, bool umPorLinha)
		{
			StringBuilder texto = new StringBuilder();
			foreach (Telefone telefone in this.TelefonesPessoa)
			{
				// The separator goes only before the second and later phones, so there is none at
				// either end. A person with no phones gets an empty text.
				if (texto.Length > 0)
				{
					texto.Append(umPorLinha ? "\n" : " / ");
				}
				// A DDD of 0 or less gets no parentheses even with comDDD. DDD 11 and number 5555
				// give "(11) 5555".
				if (comDDD && telefone.DDD > 0)
				{
					texto.Append("(").Append(telefone.DDD).Append(") ");
				}
				texto.Append(telefone.Numero);
				if (apenasPrimeiro)
				{
					break;
				}
			}
			return texto.ToString();
		}
	}

	public class Pessoas : TelosPersistentCollection<Pessoa>
	{
		public Pessoas(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByEnderecoPessoa(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectNome(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectRazaoSocial(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectTipo(params object[] argumentos) { Selecionar(argumentos); }
		public void SortByNome(params object[] argumentos) { Ordenar(argumentos); }
	}
}
