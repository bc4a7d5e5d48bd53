using PelsaZa.SGE.Entidade;
using PelsaZa.SGE.Siderurgia.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Interface.CarvaoNFSv
{
	/// <summary>
	/// The interface between the charcoal module and the invoices.
	/// </summary>
	public class InterfaceCarvaoNotasFiscais : TelosControlSv
	{
		public InterfaceCarvaoNotasFiscais(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// The incoming invoice that the charcoal module generated from weighing tickets is being
		/// cancelled: its tickets are released (NFGerada cleared), so they can be invoiced again.
		/// </summary>
		public void RefletirCancelamentoNotaFiscalCarvao(NotaFiscalEntrada nfe)
		{
			Tickets tickets = new Tickets(this.telosPb);
			tickets.FilterByNFGerada(nfe);
			tickets.LoadSet();
			foreach (Ticket ticket in tickets)
			{
				ticket.Edit();
				ticket.NFGerada = null;
				ticket.Update();
			}
		}
	}
}
