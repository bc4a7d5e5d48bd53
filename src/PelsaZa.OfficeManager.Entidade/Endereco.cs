/*
 * Maps an address entity. Its properties read and write through the base class's Obter, Referencia
 * and Atribuir, and the city, state and country are references to other entities. PsFormat joins
 * the street fields into one line. Enderecos, its collection, passes each filter and sort method's
 * arguments unchanged to Filtrar or Ordenar.
 */
using Telos.Server.Persistence;

namespace PelsaZa.OfficeManager.Entidade
{
	/// <summary>
	/// An address: street, number, district, ZIP code, city, state and country.
	/// </summary>
	public class Endereco : TelosPersistentObject
	{
		public Endereco(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Logradouro { get { return Obter<string>(); } set { Atribuir(value); } }
		public int Numero { get { return Obter<int>(); } set { Atribuir(value); } }
		public string Complemento { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Bairro { get { return Obter<string>(); } set { Atribuir(value); } }
		public string CEP { get { return Obter<string>(); } set { Atribuir(value); } }
		public Cidade Cidade { get { return Referencia<Cidade>(); } set { Atribuir(value); } }
		public Estado EstadoEndereco { get { return Referencia<Estado>(); } set { Atribuir(value); } }
		public Pais PaisEndereco { get { return Referencia<Pais>(); } set { Atribuir(value); } }

		/// <summary>
		/// The address as one line, e.g. "Rua A, 12, Sala 3 - Centro" (the reports print it).
		/// </summary>
		public override string PsFormat()
		{
			// Complemento and Bairro are left out when null or empty, and Numero when it is 0 or
			// less. Logradouro "Rua A", Numero 0 and Bairro "Centro" give "Rua A - Centro". CEP,
			// city, state and country never appear in the line.
			string texto = this.Logradouro;
			if (this.Numero > 0)
			{
				texto += ", " + this.Numero;
			}
			if (!string.IsNullOrEmpty(this.Complemento))
			{
				texto += ", " + this.Complemento;
			}
			if (!string.IsNullOrEmpty(this.Bairro))
			{
				texto += " - " + this.Bairro;
			}
			return texto;
		}
	}

	public class Enderecos : TelosPersistentCollection<Endereco>
	{
		public Enderecos(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByEstadoEndereco(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByPaisEndereco(params object[] argumentos) { Filtrar(argumentos); }
		public void SortByEstadoEndereco(params object[] argumentos) { Ordenar(argumentos); }
	}
}
