using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// Tax situation code of table A (origin), table B (ICMS) or of the IPI.
	/// </summary>
	public class SituacaoTributaria : TelosPersistentObject
	{
		public SituacaoTributaria(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
