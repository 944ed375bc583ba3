/*
 * Turns a caller's ticket request into a sequence of help-desk API calls through the injected
 * IHelpDesk. It first checks the mandatory fields, then uploads each attachment to collect its
 * token, creates the ticket with those tokens, and finally adds tags using the returned ticket id.
 * Transport failures and cancellations are rethrown as HelpDeskFailedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Liberation.HelpDesk.Contracts;
using Liberation.HelpDesk.Contracts.Errors;
using Liberation.HelpDesk.Zendesk.Contracts.Tags;
using Liberation.HelpDesk.Zendesk.Contracts.Ticket;
using Liberation.HelpDesk.Zendesk.Contracts.Upload;

namespace Liberation.HelpDesk
{
    public class HelpDeskClient : IHelpDeskClient
    {
        private readonly IHelpDesk _helpDesk;

        public HelpDeskClient(IHelpDesk helpDesk)
        {
            _helpDesk = helpDesk;
        }

        public async Task<int> SendTicket(TicketRequest request)
        {
            // Runs outside the try, so validation errors reach the caller directly and no upload
            // starts for an incomplete request.
            Validate(request);

            try
            {
                var attachmentsTokens = new List<string>();

                if (request.Attachments != null)
                {
                    // Uploads run one at a time, so the token list keeps the attachment order.
                    foreach (var file in request.Attachments)
                    {
                        var uploadedAttachment = await _helpDesk.UploadFile(file.Data, file.Name);
                        attachmentsTokens.Add(uploadedAttachment.Upload.Token);
                    }
                }

                var requestDto = NewTicketRequestDto.Create(request.Subject, request.Message, request.Name,
                    request.Email, attachmentsTokens);


                var ticketResponse = await _helpDesk.CreateTicket(requestDto);
                var ticketId = ticketResponse.Response.Id;
                // The tag call needs the new id, so it runs after creation; a failure here still
                // throws even though the ticket already exists.
                if (request.Tags != null && request.Tags.Any())
                {
                    await _helpDesk.AddTagsToTicket(ticketId, new TagsDto() { Tags = request.Tags });
                }

                return ticketId;
            }
            catch (Exception ex) when (ex is OperationCanceledException || ex is HttpRequestException)
            {
                // Non-success statuses and timeouts are wrapped here; other exceptions, such as
                // JSON errors, pass through unchanged.
                throw new HelpDeskFailedException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Checks only for null or empty, in the order Name, Subject, Message; whitespace-only
        /// values pass, and Email is not checked.
        /// </summary>
        private void Validate(TicketRequest request)
        {
            if(string.IsNullOrEmpty(request.Name))
                throw new HelpDeskFailedException($"Ticket Name is mandatory field");
            if(string.IsNullOrEmpty(request.Subject))
                throw new HelpDeskFailedException($"Ticket Subject is mandatory field");
            if(string.IsNullOrEmpty(request.Message))
                throw new HelpDeskFailedException($"Ticket Message is mandatory field");          
        }
    }
}
