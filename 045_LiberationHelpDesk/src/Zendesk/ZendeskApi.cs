/*
 * Implements the help-desk operations as JSON or binary HTTP calls on an injected HttpClient. Each
 * method posts or puts to a relative path, so the client needs a BaseAddress. Any non-success
 * status makes EnsureSuccessStatusCode throw HttpRequestException, which the caller wraps. Replies
 * are read as strings and deserialized with Json.NET into the matching DTO.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Liberation.HelpDesk.Zendesk.Contracts.Tags;
using Liberation.HelpDesk.Zendesk.Contracts.Ticket;
using Liberation.HelpDesk.Zendesk.Contracts.Upload;
using Newtonsoft.Json;

namespace Liberation.HelpDesk.Zendesk
{
    public class ZendeskApi : IHelpDesk
    {
        private readonly HttpClient _client;

        public ZendeskApi(HttpClient client)
        {
            _client = client;
        }

        public async Task<CreatedTicketResponseDto> CreateTicket(NewTicketRequestDto request)
        {
            var stringContent = GetStringHttpContent(request);
            // Posts the ticket to the requests endpoint; the reply nests the new ticket under
            // "request".
            var response = await _client.PostAsync("/api/v2/requests.json", stringContent);
            response.EnsureSuccessStatusCode();
            var responseString = await response.Content.ReadAsStringAsync();

            var result = JsonConvert.DeserializeObject<CreatedTicketResponseDto>(responseString);
            return result;
        }

        public async Task<UploadResponseDto> UploadFile(Stream file, string fileName)
        {
            using (var binaryContent = GetAttachmentHttpContent(file))
            {
                // A null name becomes empty and the name is escaped, so "my file.pdf" is sent as
                // filename=my%20file.pdf.
                var response = await _client.PostAsync($"/api/v2/uploads.json?filename={Uri.EscapeDataString(fileName ?? string.Empty)}", binaryContent);
                response.EnsureSuccessStatusCode();
                var responseString = await response.Content.ReadAsStringAsync();

                var result = JsonConvert.DeserializeObject<UploadResponseDto>(responseString);
                return result;
            }
        }

        public async Task<bool> AddTagsToTicket(int ticketId, TagsDto tags)
        {
            var stringContent = GetStringHttpContent(tags);
            var response = await _client.PutAsync($"/api/v2/tickets/{ticketId}/tags.json", stringContent);
            response.EnsureSuccessStatusCode();
            // Returns true whenever the call succeeds; failures throw instead of returning false.
            return true;
        }

        /// <summary>
        /// Serializes with Json.NET defaults and replaces StringContent's text/plain header with
        /// application/json.
        /// </summary>
        private HttpContent GetStringHttpContent(object request)
        {
            return new StringContent(JsonConvert.SerializeObject(request))
            {
                Headers = {ContentType = MediaTypeHeaderValue.Parse("application/json")}
            };
        }

        /// <summary>
        /// Sends the stream's bytes unchanged, labeled application/binary.
        /// </summary>
        private HttpContent GetAttachmentHttpContent(Stream attachment)
        {
            return new StreamContent(attachment)
            {
                Headers = {ContentType = MediaTypeHeaderValue.Parse("application/binary")}
            };
        }
    }
}
