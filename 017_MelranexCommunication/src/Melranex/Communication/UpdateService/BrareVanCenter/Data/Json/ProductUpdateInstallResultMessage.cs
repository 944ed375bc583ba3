using Newtonsoft.Json;
using Melranex.Communication.UpdateService.Data.Json;

namespace Melranex.Communication.UpdateService.BrareVanCenter.Data.Json;

/// <summary>
/// Tells the center that an update install ended for the named product.
/// </summary>
public class ProductUpdateInstallResultMessage : UpdateInstallResultMessage
{
    [JsonProperty("product")]
    public string Product { get; set; }
}
