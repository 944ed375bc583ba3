/*
 * Event carrying no data; the search tab state refreshes its banners when it arrives.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public record ServerListUpdated : IBaseEvent
{
    public ServerListUpdated()
    {
    }
}
