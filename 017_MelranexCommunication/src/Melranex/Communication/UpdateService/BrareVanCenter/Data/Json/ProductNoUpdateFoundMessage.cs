using Newtonsoft.Json;
using Melranex.Communication.UpdateService.Data.Json;

namespace Melranex.Communication.UpdateService.BrareVanCenter.Data.Json;

/// <summary>
/// Tells the center that no update was found for the named product.
/// </summary>
public class ProductNoUpdateFoundMessage : SimpleServerRequestMessage
{
    [JsonProperty("product")]
    public string Product { get; set; }
}
