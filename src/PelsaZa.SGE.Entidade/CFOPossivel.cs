/*
 * Links an operation type to a CFOP it may use, and marks the link as the default for in-state,
 * out-of-state or foreign operations through three independent flags. The collection's four filter
 * methods have identical bodies that hand their arguments to Filtrar unchanged.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A CFOP allowed for an operation type, flagged as the default inside the state, outside it
	/// or abroad.
	/// </summary>
	public class CFOPossivel : TelosPersistentObject
	{
		public CFOPossivel(TelosPersistenceBroker tpb) : base(tpb) { }

		public TipoOperacaoNF TipoOperacaoRelacao { get { return Referencia<TipoOperacaoNF>(); } set { Atribuir(value); } }
		public CFOp CFOPRelacao { get { return Referencia<CFOp>(); } set { Atribuir(value); } }
		/// <summary>
		/// The three flags are separate booleans, so one link may be the default for several
		/// destinations at once, and nothing in this class keeps a single default per operation
		/// type.
		/// </summary>
		public bool PadraoDentroEstado { get { return Obter<bool>(); } set { Atribuir(value); } }
		public bool PadraoForaEstado { get { return Obter<bool>(); } set { Atribuir(value); } }
		public bool PadraoExterior { get { return Obter<bool>(); } set { Atribuir(value); } }
	}

	public class CFOsPossiveis : TelosPersistentCollection<CFOPossivel>
	{
		public CFOsPossiveis(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByTipoOperacaoRelacao(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByPadraoDentroEstado(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByPadraoForaEstado(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByPadraoExterior(params object[] argumentos) { Filtrar(argumentos); }
	}
}
