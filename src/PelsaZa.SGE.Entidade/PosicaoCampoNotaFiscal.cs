/*
 * Maps one field of an invoice print model to a block of lines LI..LF and columns CI..CF. It also
 * provides a collection that can be narrowed to the positions of one model. Each property reads
 * and writes through the persistence base class without naming a column, and the collection's
 * filter passes its arguments straight to Filtrar.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// The position of a field in an invoice print model: lines LI..LF, columns CI..CF.
	/// </summary>
	public class PosicaoCampoNotaFiscal : TelosPersistentObject
	{
		public PosicaoCampoNotaFiscal(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Reference to the print model that owns this position. FilterByModeloImpressaoCampo on
		/// the collection restricts the set by this reference.
		/// </summary>
		public ModeloImpressaoNF ModeloImpressaoCampo { get { return Referencia<ModeloImpressaoNF>(); } set { Atribuir(value); } }
		public string Campo { get { return Obter<string>(); } set { Atribuir(value); } }
		public int LI { get { return Obter<int>(); } set { Atribuir(value); } }
		public int LF { get { return Obter<int>(); } set { Atribuir(value); } }
		public int CI { get { return Obter<int>(); } set { Atribuir(value); } }
		public int CF { get { return Obter<int>(); } set { Atribuir(value); } }
	}

	public class PosicoesCampoNotaFiscal : TelosPersistentCollection<PosicaoCampoNotaFiscal>
	{
		public PosicoesCampoNotaFiscal(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByModeloImpressaoCampo(params object[] argumentos) { Filtrar(argumentos); }
	}
}
