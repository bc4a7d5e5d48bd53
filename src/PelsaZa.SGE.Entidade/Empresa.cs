using Telos.Server.Persistence;
using PelsaZa.OfficeManager.Entidade;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A company of the group, known to the session by its Codigo; Pessoa holds its name,
	/// documents and address.
	/// </summary>
	public class Empresa : TelosPersistentObject
	{
		public Empresa(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public Pessoa Pessoa { get { return Referencia<Pessoa>(); } set { Atribuir(value); } }
		public string CNAE { get { return Obter<string>(); } set { Atribuir(value); } }
		public byte[] Logotipo { get { return Obter<byte[]>(); } set { Atribuir(value); } }
	}

	public class Empresas : TelosPersistentCollection<Empresa>
	{
		public Empresas(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByPessoa(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByAutoId(params object[] argumentos) { Filtrar(argumentos); }
	}
}
