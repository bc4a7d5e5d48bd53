/*
 * Joins an outgoing invoice (NFS) to a sales order it bills, one pair per row;
 * NotaFiscalSaida.PedidoDaNFS loads these rows through the NFS property.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A sales order billed by an outgoing invoice.
	/// </summary>
	public class PedidoNotaFiscalSaida : TelosPersistentObject
	{
		public PedidoNotaFiscalSaida(TelosPersistenceBroker tpb) : base(tpb) { }

		public NotaFiscalSaida NFS { get { return Referencia<NotaFiscalSaida>(); } set { Atribuir(value); } }
		public Pedido PedidoFaturado { get { return Referencia<Pedido>(); } set { Atribuir(value); } }
		/// <summary>
		/// These constants spell the two property names exactly, for code that needs them as text.
		/// </summary>
		public const string NFS_Name = "NFS";
		public const string PedidoFaturado_Name = "PedidoFaturado";
	}

	public class PedidosNotaFiscalSaida : TelosPersistentCollection<PedidoNotaFiscalSaida>
	{
		public PedidosNotaFiscalSaida(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByNFS(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectAutoID(params object[] argumentos) { Selecionar(argumentos); }
	}
}
