/*
 * Toggles and reads the DNS setting, lists hosts, and replaces one host by index.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IDnsSettingsManager
{
    Task ToggleDnsStatus(bool enabled);

    Task<bool> GetDnsStatus();

    Task<string[]> GetDnsHostList();

    Task UpdateDnsHost(int hostIndex, string newDnsHost);
}
