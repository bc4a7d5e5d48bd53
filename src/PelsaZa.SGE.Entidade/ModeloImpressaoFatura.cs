using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A text model for printing faturas: font size, page height and width, and the positions of
	/// its fields.
	/// </summary>
	public class ModeloImpressaoFatura : TelosPersistentObject
	{
		public ModeloImpressaoFatura(TelosPersistenceBroker tpb) : base(tpb) { }

		public int AutoID { get { return AutoId; } set { AutoId = value; } }
		public int TamanhoFonte { get { return Obter<int>(); } set { Atribuir(value); } }
		public int Altura { get { return Obter<int>(); } set { Atribuir(value); } }
		public int Largura { get { return Obter<int>(); } set { Atribuir(value); } }
		public PosicoesCampoFatura CamposDoModelo { get { return Colecao<PosicoesCampoFatura>("ModeloImpressaoCampo"); } }
	}
}
