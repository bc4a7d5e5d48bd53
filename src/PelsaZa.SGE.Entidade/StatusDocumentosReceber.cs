using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A status of receivables (one record, despite the plural name): "C" cancelled, "Pendente", ...
	/// </summary>
	public class StatusDocumentosReceber : TelosPersistentObject
	{
		public StatusDocumentosReceber(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class StatusDocumentosRecebidos : TelosPersistentCollection<StatusDocumentosReceber>
	{
		public StatusDocumentosRecebidos(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByDescricao(params object[] argumentos) { Filtrar(argumentos); }
	}
}
