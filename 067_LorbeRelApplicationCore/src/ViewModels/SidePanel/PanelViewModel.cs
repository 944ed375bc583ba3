/*
 * Composes the side panel from the quick-connect and servers screens. It tags the quick-connect,
 * pause and auto-connection controls with the "sidepanel" analytics name, and conducts both
 * children with this screen so they activate and deactivate with it.
 */
using PauseConnectionViewModel = LorbeRel.Application.ViewModels.SidePanel.Connection.PauseConnectionViewModel;
using AutoConnectionViewModel = LorbeRel.Application.ViewModels.SidePanel.Connection.AutoConnectionViewModel;
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public class PanelViewModel : Screen
    {
        public PanelViewModel(Connection.QuickConnectViewModel quickConnect, ServersViewModel servers)
        {
            QuickConnect = quickConnect;
            Servers = servers;
            QuickConnect.AnalyticsItemName = "sidepanel";
            QuickConnect.PauseConnection.AnalyticsItemName = "sidepanel";
            QuickConnect.AutoConnection.AnalyticsItemName = "sidepanel";
            QuickConnect.ConductWith(this);
            Servers.ConductWith(this);
        }

        public Connection.QuickConnectViewModel QuickConnect { get; }

        public ServersViewModel Servers { get; }
    }
}
