using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// The position of a field (CampoDaFatura, a code such as "NFAT2") in a fatura model: lines
	/// LI..LF, columns CI..CF, 1-based.
	/// </summary>
	public class PosicaoCampoFatura : TelosPersistentObject
	{
		public PosicaoCampoFatura(TelosPersistenceBroker tpb) : base(tpb) { }

		public ModeloImpressaoFatura ModeloImpressaoCampo { get { return Referencia<ModeloImpressaoFatura>(); } set { Atribuir(value); } }
		public string CampoDaFatura { get { return Obter<string>(); } set { Atribuir(value); } }
		public short LI { get { return Obter<short>(); } set { Atribuir(value); } }
		public int LF { get { return Obter<int>(); } set { Atribuir(value); } }
		public int CI { get { return Obter<int>(); } set { Atribuir(value); } }
		public int CF { get { return Obter<int>(); } set { Atribuir(value); } }

		/// <summary>
		/// An unsaved copy of the position, so each line of a multi-line field has its own.
		/// </summary>
		public object Clone()
		{
			PosicaoCampoFatura copia = new PosicaoCampoFatura(this.telosPb);
			copia.CampoDaFatura = this.CampoDaFatura;
			copia.LI = this.LI;
			copia.LF = this.LF;
			copia.CI = this.CI;
			copia.CF = this.CF;
			return copia;
		}
	}

	public class PosicoesCampoFatura : TelosPersistentCollection<PosicaoCampoFatura>
	{
		public PosicoesCampoFatura(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
