/*
 * Represents a city entry in the servers popup, keeping the server group used to build connection
 * queries. Its icon is always the location icon, whatever name is passed in.
 */
using LorbeRel.Core.Interfaces.Servers;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public sealed class ServersPopupCityRow : SidePanelConnectable
    {
        public ServersPopupCityRow(IServerGroup serverGroup, string name)
            : base(name)
        {
            ServerGroup = serverGroup;
            ParseLeftIcon(name);
        }

        public IServerGroup ServerGroup { get; }


        protected override void ParseLeftIcon(string countryName)
        {
            LeftIconType = Melranex.UI.Controls.Controls.Icons.IconTypes.Location;
        }
    }
}
