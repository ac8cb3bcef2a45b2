/*
 * Creates a ticket for a bitcoin amount and description, and looks a ticket up by its Guid.
 */
using System;
using System.Threading.Tasks;
using QuaviNix.Model;

namespace QuaviNix.Services
{
	public interface IOpenNodeService
	{
		Task<OpenNodeCreateTicketApiResponse> CreateTicket(string auth, double bitcoinAmount, string description, string IDPrefix = "");

		Task<OpenNodeCreateTicketApiResponse> TicketInfo(Guid ticketID);
	}
}
