/*
 * A person's telephone as a persistent object whose properties are read and written through the
 * base class, and Telefones, a persistent collection of these telephones.
 */
using Telos.Server.Persistence;

namespace PelsaZa.OfficeManager.Entidade
{
	/// <summary>
	/// A telephone of a person: area code (DDD) and number.
	/// </summary>
	public class Telefone : TelosPersistentObject
	{
		public Telefone(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// The owning person is read as a reference to another persistent object, not as a plain
		/// value.
		/// </summary>
		public Pessoa PessoaTelefone { get { return Referencia<Pessoa>(); } set { Atribuir(value); } }
		public int DDD { get { return Obter<int>(); } set { Atribuir(value); } }
		public string Numero { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class Telefones : TelosPersistentCollection<Telefone>
	{
		public Telefones(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
