/*
 * Returns the same two resource host strings whatever isOpenVpn is. The method never awaits, so
 * its task is already finished when it returns.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Infrastructure.Windows.Dns;

public class TalbeZoHosts : ITalbeZoHosts
{
    public async Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false)
    {
        return new[] { ConstResources.TalbeZoHosts1, ConstResources.TalbeZoHosts2 };
    }
}
