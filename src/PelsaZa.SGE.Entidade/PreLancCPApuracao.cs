/*
 * Holds one results pre-entry of a payable document: its results account and centre, the amount, a
 * history text and a company filter string. References are read through Referencia, values through
 * Obter, and every property writes through Atribuir. No collection type is declared for this
 * entity here.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A results (apuração) pre-entry of a payable, copied from the incoming invoice's.
	/// </summary>
	public class PreLancCPApuracao : TelosPersistentObject
	{
		public PreLancCPApuracao(TelosPersistenceBroker tpb) : base(tpb) { }

		public Documento DocumentoApuracao { get { return Referencia<Documento>(); } set { Atribuir(value); } }
		public ContaApuracao ContaApuracao { get { return Referencia<ContaApuracao>(); } set { Atribuir(value); } }
		public CentroApuracao CentroApuracao { get { return Referencia<CentroApuracao>(); } set { Atribuir(value); } }
		public string FiltroEmpresa { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal Valor { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public string Historico { get { return Obter<string>(); } set { Atribuir(value); } }
	}
}
