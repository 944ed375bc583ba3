/*
 * Composes the VPN dashboard from the connection, chart and server screens. Through ConductWith,
 * it ties each child's activation and deactivation to this screen's own lifecycle.
 */
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.SidePanel;

namespace LorbeRel.Application.ViewModels.Dashboard.VPN
{
    public class VPNViewModel : Screen
    {
        public ConnectionViewModel Connection
        {
            get;
            set
            {
                if (Equals(field, value))
                {
                    return;
                }

                field = value;

                NotifyOfPropertyChange(nameof(Connection));
            }
        }

        public ChartViewModel Chart { get; }
        public ServersViewModel Servers { get; }

        public VPNViewModel(
            ConnectionViewModel connection,
            ChartViewModel chart,
            ServersViewModel servers)
        {
            Connection = connection;
            Chart = chart;
            Servers = servers;

            // Each child subscribes to this screen's lifecycle events in this order: connection,
            // servers, then chart.
            Connection.ConductWith(this);
            Servers.ConductWith(this);
            Chart.ConductWith(this);
        }
    }
}
