/*
 * Connection preferences with asynchronous accessors: the selected auto-connect types, the
 * preferred location query, whether fastest was chosen for it, and the trusted Wi-Fi names. Cached
 * returns a ConnectionPreferencesConfig.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IConnectionPreferencesConfigStore
{
    ConnectionPreferencesConfig Cached { get; }
    Task<AutoConnectType[]> GetSelectedAutoConnectTypes();
    Task SetSelectedAutoConnectTypes(AutoConnectType[] value);
    Task<LorbeRel.Core.Models.Servers.VpnServerQuery> GetPreferredLocationQuery();
    Task SetPreferredLocationQuery(LorbeRel.Core.Models.Servers.VpnServerQuery value);
    Task<bool> GetIsFastestChosenForPreferredLocation();
    Task SetIsFastestChosenForPreferredLocation(bool value);
    Task<string[]> GetTrustedWifiNetworks();
    Task SetTrustedWifiNetworks(string[] value);
}
