/*
 * Pairs a Server with the ServerGroup it is shown under; both are required at init, and ToString
 * returns an empty string.
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;

[DataTemplate("SpecialityServer")]
public class SpecialityServer : IVpnTarget, IConnectionTarget
{
    public required Server Server { get; init; }

    public required ServerGroup Group { get; init; }

    public override string ToString() => string.Empty;
}
