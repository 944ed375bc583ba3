/*
 * Hosts the side panel's quick-connect and server-list screens, tags the quick-connect screen and
 * its pause and auto-connect parts with the analytics name "sidepanel", and ties both child
 * screens' lifecycles to this screen through ConductWith.
 */
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.SidePanel.Connection;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public class PanelViewModel : Screen
    {
        public PanelViewModel(
            QuickConnectViewModel quickConnect,
            ServersViewModel servers)
        {
            QuickConnect = quickConnect;
            Servers = servers;
            QuickConnect.AnalyticsItemName = "sidepanel";
            QuickConnect.PauseConnection.AnalyticsItemName = "sidepanel";
            QuickConnect.AutoConnection.AnalyticsItemName = "sidepanel";
            QuickConnect.ConductWith(this);
            Servers.ConductWith(this);
            Servers.Parent = this;
        }

        public QuickConnectViewModel QuickConnect { get; }

        public ServersViewModel Servers { get; }
    }
}
