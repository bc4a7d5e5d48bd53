using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An account of the chart of accounts.
	/// </summary>
	public class ContaContabil : TelosPersistentObject
	{
		public ContaContabil(TelosPersistenceBroker tpb) : base(tpb) { }

		public string CodigoReduzido { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }

		/// <summary>
		/// The account as the reports show it, e.g. "1101 - Estoque".
		/// </summary>
		public override string PsFormat()
		{
			return this.CodigoReduzido + " - " + this.Descricao;
		}
	}
}
