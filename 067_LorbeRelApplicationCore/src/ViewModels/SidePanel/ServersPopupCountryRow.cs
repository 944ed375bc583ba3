/*
 * List row for a country in the server popup. It keeps the country's server group and picks a flag
 * icon from the given name using the base lookup.
 */
using LorbeRel.Core.Interfaces.Servers;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public sealed class ServersPopupCountryRow : SidePanelConnectable
    {
        public IServerGroup ServerGroup { get; }

        public ServersPopupCountryRow(IServerGroup serverGroup, string name) : base(name)
        {
            ServerGroup = serverGroup;

            ParseLeftIcon(name);
        }
    }
}
