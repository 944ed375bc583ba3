/*
 * Represents a country entry in the servers popup and keeps the server group used for queries. One
 * constructor derives the icon from the country name, the other from a country code.
 */
using LorbeRel.Core.Interfaces.Servers;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public sealed class ServersPopupCountryRow : SidePanelConnectable
    {
        public ServersPopupCountryRow(IServerGroup serverGroup, string name)
            : base(name)
        {
            ServerGroup = serverGroup;
            ParseLeftIcon(name);
        }

        public ServersPopupCountryRow(IServerGroup serverGroup, string countryName, string countryCode)
            : base(countryName)
        {
            ServerGroup = serverGroup;
            ParseLeftIconByCountryCode(countryCode);
        }

        public IServerGroup ServerGroup { get; }
    }
}
