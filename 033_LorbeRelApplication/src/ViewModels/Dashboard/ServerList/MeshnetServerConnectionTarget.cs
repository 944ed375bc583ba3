/*
 * Connection target whose only state is a settable name, with no further behavior.
 */
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList;

public class MeshnetServerConnectionTarget : IConnectionTarget
{
    public string Name { get; set; }
}
