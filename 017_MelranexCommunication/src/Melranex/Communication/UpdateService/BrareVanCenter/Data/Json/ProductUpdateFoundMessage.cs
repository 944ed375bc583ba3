using Newtonsoft.Json;
using Melranex.Communication.UpdateService.Data.Json;

namespace Melranex.Communication.UpdateService.BrareVanCenter.Data.Json;

/// <summary>
/// Tells the center that an update was found for the named product.
/// </summary>
public class ProductUpdateFoundMessage : UpdateFoundMessage
{
    [JsonProperty("product")]
    public string Product { get; set; }
}
