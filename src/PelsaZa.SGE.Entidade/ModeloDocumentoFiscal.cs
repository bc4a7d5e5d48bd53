using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// Fiscal document model of the tax books, which an operation type names.
	/// </summary>
	public class ModeloDocumentoFiscal : TelosPersistentObject
	{
		public ModeloDocumentoFiscal(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
