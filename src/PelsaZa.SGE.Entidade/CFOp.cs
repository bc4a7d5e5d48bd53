using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// Fiscal operation code (CFOP).
	/// </summary>
	public class CFOp : TelosPersistentObject
	{
		public CFOp(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Tipo { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
