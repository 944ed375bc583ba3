/*
 * List row for a single server that exposes its server description and a number parsed from the
 * server's name, which the popup uses for sorting.
 */
using LorbeRel.Core.Models.Servers;
using Melranex.UI.Controls.Controls;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public sealed class ServersPopupServerRow : SidePanelConnectable
    {
        private readonly ServerDescription _server;

        public ServerDescription Server => _server;

        public int ServerNumber { get; }

        public ServersPopupServerRow(ServerDescription server, string name) : base(name)
        {
            _server = server;
            ParseLeftIcon(name);

            // The number comes from the server's own name, not the display name argument. "Name
            // #12" splits into two parts and gives 12, while a name with no '#', more than one '#'
            // or a non-numeric suffix gives 0.
            string[] serverCountryAndNumber = _server.ServerConnectRelatedInfo.Name.Split(new[] { '#' });

            if (serverCountryAndNumber.Length == 2 && 
                int.TryParse(serverCountryAndNumber[1], out _))
            {
                ServerNumber = int.Parse(serverCountryAndNumber[1]);
                return;
            }

            ServerNumber = 0;
        }

        protected override void ParseLeftIcon(string countryName) =>
            LeftIconType = Melranex.UI.Controls.Controls.Icons.IconTypes.Server;
    }
}
