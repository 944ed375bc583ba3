using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.Servers.ServerList
{
    /// <summary>
    /// Event that is raised when dedicated ip was reloaded.
    /// </summary>
    /// <param name="UpdatedDedicatedIPGroup">Updated group.</param>
    public record DedicatedIPServersUpdated(SpecialtyGroup UpdatedDedicatedIPGroup) : IBaseEvent;
}
