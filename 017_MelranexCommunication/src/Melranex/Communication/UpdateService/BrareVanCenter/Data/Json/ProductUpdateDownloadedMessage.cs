using Newtonsoft.Json;
using Melranex.Communication.UpdateService.Data.Json;

namespace Melranex.Communication.UpdateService.BrareVanCenter.Data.Json;

/// <summary>
/// Tells the center that an update was downloaded for the named product.
/// </summary>
public class ProductUpdateDownloadedMessage : UpdateDownloadedMessage
{
    [JsonProperty("product")]
    public string Product { get; set; }
}
