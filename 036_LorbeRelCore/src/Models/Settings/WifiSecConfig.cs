using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Wi-Fi security settings of the "WifiSec" section; the store writes them under the same names.
/// </summary>
[ConfigDto(Key = "local", Prefix = "WifiSec")]
public class WifiSecConfig
{
    public bool IsWifiSecIntroduced { get; set; }
}
