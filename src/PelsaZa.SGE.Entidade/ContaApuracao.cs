/*
 * Persists a results-calculation account as two text fields, a reduced code and a description,
 * read and written through the broker.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An account of the results calculation.
	/// </summary>
	public class ContaApuracao : TelosPersistentObject
	{
		public ContaApuracao(TelosPersistenceBroker tpb) : base(tpb) { }

		public string CodigoReduzido { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
