/*
 * Maps one file entry of a transfer batch to and from JSON, pairing its Size with the amount
 * Transferred so far.
 */
using Newtonsoft.Json;

namespace Liberation.Vpn.Meshnet.DalroFen
{
    public class DalroFenTransferBatchDetailedFileEntity
    {
        [JsonProperty("size")]
        public long Size { get; set; }

        [JsonProperty("transferred")]
        public long Transferred { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; } = "";

        [JsonProperty("index")]
        public string Index { get; set; } = "";
    }
}
