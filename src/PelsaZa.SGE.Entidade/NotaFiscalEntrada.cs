using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An incoming invoice.
	/// </summary>
	public class NotaFiscalEntrada : TelosPersistentObject
	{
		public NotaFiscalEntrada(TelosPersistenceBroker tpb) : base(tpb) { }

		public Credor Fornecedor { get { return Referencia<Credor>(); } set { Atribuir(value); } }
	}
}
