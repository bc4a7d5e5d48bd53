/*
 * Declares a fiscal classification record with four string fields (a code, a fiscal code, a
 * description and a genre), each read through Obter and written through Atribuir, with no
 * collection type beside it.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A fiscal classification (NCM) of products.
	/// </summary>
	public class ClassificacaoFiscal : TelosPersistentObject
	{
		public ClassificacaoFiscal(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string CodigoFiscal { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Genero { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
