/*
 * Represents one server in the popup and extracts a sort number from the server's connect name,
 * not from the displayed name. The text after a single '#' is used when it parses as an integer,
 * e.g. "Name#12" gives 12, while "Name", "Name#A" or "A#B#1" give 0. The icon is always the P2P
 * server icon.
 */
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public sealed class ServersPopupServerRow : SidePanelConnectable
    {
        public ServersPopupServerRow(ServerDescription server, string name)
            : base(name)
        {
            Server = server;
            ParseLeftIcon(name);

            var countryAndServerNumber = Server.ServerConnectRelatedInfo.Name.Split('#');
            if (countryAndServerNumber.Length == 2 && int.TryParse(countryAndServerNumber[1], out _))
            {
                ServerNumber = int.Parse(countryAndServerNumber[1]);
                return;
            }

            ServerNumber = 0;
        }

        public ServerDescription Server { get; }

        public int ServerNumber { get; }


        protected override void ParseLeftIcon(string countryName)
        {
            LeftIconType = IconTypes.P2pServer;
        }
    }
}
