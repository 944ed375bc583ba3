/*
 * Lists DNS host addresses asynchronously; isOpenVpn defaults to false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IDnsHosts
{
    Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false);
}
