using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A tax withheld on a payable, copied from the incoming invoice, to be paid by its own guide.
	/// </summary>
	public class ImpostoRecebido : TelosPersistentObject
	{
		public ImpostoRecebido(TelosPersistenceBroker tpb) : base(tpb) { }

		public Documento DocumentoRecebido { get { return Referencia<Documento>(); } set { Atribuir(value); } }
		public ImpostoNaFonte ImpostoFonte { get { return Referencia<ImpostoNaFonte>(); } set { Atribuir(value); } }
		public decimal Percentual { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Valor { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal PercentualBaseCalculo { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorBaseCalculo { get { return Obter<decimal>(); } set { Atribuir(value); } }
	}
}
