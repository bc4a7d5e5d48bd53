using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A cost centre of the results calculation.
	/// </summary>
	public class CentroApuracao : TelosPersistentObject
	{
		public CentroApuracao(TelosPersistenceBroker tpb) : base(tpb) { }

		public string CodigoReduzido { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
