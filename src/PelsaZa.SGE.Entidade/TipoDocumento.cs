/*
 * Holds the types of financial documents, each with a code and a description. TiposDocumentos can
 * be filtered by code through Filtrar, or selected by code or description through Selecionar.
 * TipoOperacaoNF refers to one of these as its TipoDocCP.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// Type of a financial document (payable or receivable).
	/// </summary>
	public class TipoDocumento : TelosPersistentObject
	{
		public TipoDocumento(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class TiposDocumentos : TelosPersistentCollection<TipoDocumento>
	{
		public TiposDocumentos(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByCodigo(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectCodigo(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectDescricao(params object[] argumentos) { Selecionar(argumentos); }
	}
}
