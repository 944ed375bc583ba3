/*
 * Meshnet connection target whose only content is a settable name string.
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class MeshnetServerConnectionTarget : IConnectionTarget
{
    public string Name { get; set; }
}
