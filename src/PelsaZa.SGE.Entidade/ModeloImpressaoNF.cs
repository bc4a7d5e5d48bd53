using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A print model of invoices of a company (FiltroEmpresaModelo holds its Codigo); its field
	/// positions are PosicaoCampoNotaFiscal rows.
	/// </summary>
	public class ModeloImpressaoNF : TelosPersistentObject
	{
		public ModeloImpressaoNF(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
		public string FiltroEmpresaModelo { get { return Obter<string>(); } set { Atribuir(value); } }
		public int TamanhoFonte { get { return Obter<int>(); } set { Atribuir(value); } }
		public string TipoNota { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
