/*
 * Entry point that submits a ticket request and returns the new ticket id.
 */
using System.Threading.Tasks;
using Liberation.HelpDesk.Contracts;

namespace Liberation.HelpDesk
{
	public interface IHelpDeskClient
	{
        Task<int> SendTicket(TicketRequest request);
    }
}
