/*
 * Implements IVpnTarget with nothing but a settable display name.
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class VpnServerConnectionTarget : IVpnTarget
{
    public string Name { get; set; }
}
