/*
 * Wraps the upload reply under the JSON key "upload".
 */
using Newtonsoft.Json;

namespace Liberation.HelpDesk.Zendesk.Contracts.Upload
{
    public class UploadResponseDto
    {
        [JsonProperty("upload")]
        public UploadResponse Upload { get; set; }
    }
}
