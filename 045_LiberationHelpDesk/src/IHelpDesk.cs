/*
 * Abstracts the three remote operations the client needs: uploading a file for a token, creating a
 * ticket, and tagging a ticket by id.
 */
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Liberation.HelpDesk.Zendesk.Contracts.Tags;
using Liberation.HelpDesk.Zendesk.Contracts.Ticket;
using Liberation.HelpDesk.Zendesk.Contracts.Upload;

namespace Liberation.HelpDesk
{
	public interface IHelpDesk
	{
	    Task<CreatedTicketResponseDto> CreateTicket(NewTicketRequestDto request);
	    Task<UploadResponseDto> UploadFile(Stream file, string fileName);
	    Task<bool> AddTagsToTicket(int ticketId, TagsDto tags);
    }
}
