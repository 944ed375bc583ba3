/*
 * Pairs a City with the ServerGroup it is listed under; it raises no change notifications of its
 * own, and ToString returns an empty string.
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;

[DataTemplate("SpecialityCity")]
public class SpecialityCity : IVpnTarget, IConnectionTarget
{
    public required City City { get; init; }

    public required ServerGroup Group { get; init; }

    public override string ToString() => string.Empty;
}
