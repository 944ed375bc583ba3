/*
 * Maps a transfer batch to and from JSON, grouping its per-file entries in Files with its active
 * flag, peer, transfer and destination path.
 */
using System;
using Newtonsoft.Json;

namespace Liberation.Vpn.Meshnet.DalroFen
{
    public class DalroFenTransferBatchEntity
    {
        [JsonProperty("is_active")]
        public bool IsActive { get; set; }

        [JsonProperty("transfer")]
        public string Transfer { get; set; } = "";

        [JsonProperty("peer")]
        public string Peer { get; set; } = "";

        /// <summary>
        /// Starts as an empty array, so a batch whose JSON has no files key can still be enumerated
        /// without a null check.
        /// </summary>
        [JsonProperty("files")]
        public DalroFenTransferBatchDetailedFileEntity[] Files { get; set; } = Array.Empty<DalroFenTransferBatchDetailedFileEntity>();

        [JsonProperty("destpath")]
        public string DestPath { get; set; } = "";
    }
}
