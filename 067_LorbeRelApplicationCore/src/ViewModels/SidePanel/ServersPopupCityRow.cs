/*
 * List row for a city in the server popup. It keeps the city's server group and always shows the
 * generic city icon.
 */
using LorbeRel.Core.Interfaces.Servers;
using Melranex.UI.Controls.Controls;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public sealed class ServersPopupCityRow : SidePanelConnectable
    {
        public IServerGroup ServerGroup { get; }

        public ServersPopupCityRow(IServerGroup serverGroup, string name) : base(name)
        {
            ServerGroup = serverGroup;

            ParseLeftIcon(name);
        }

        /// <summary>
        /// Overrides the flag lookup, so the name is ignored and the city icon is used.
        /// </summary>
        protected override void ParseLeftIcon(string countryName) =>
            LeftIconType = Melranex.UI.Controls.Controls.Icons.IconTypes.City;
    }
}
