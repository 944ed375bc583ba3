/*
 * Holds four product page URLs read from configuration. Each ConfigurationKeyName attribute maps
 * its property to a key under the Products section instead of the property's own name, and
 * required forces any object initializer to set all four.
 */
using Microsoft.Extensions.Configuration;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Search;

public class DedicatedServerSettings
{
    [ConfigurationKeyName("Products:DedicatedIpAndServerUpsellUrl")]
    public required string DedicatedIpAndServerUpsellUrl { get; set; }

    [ConfigurationKeyName("Products:DedicatedServerUpsellUrl")]
    public required string DedicatedServerUpsellUrl { get; set; }

    [ConfigurationKeyName("Products:DedicatedServerSetupUrl")]
    public required string DedicatedServerSetupUrl { get; set; }

    [ConfigurationKeyName("Products:DedicatedServerManageUrl")]
    public required string DedicatedServerManageUrl { get; set; }
}
