/*
 * Dashboard feature panel for the VPN, made up of the connection view model, the usage chart and
 * the servers list. The feature counts as on while the connection is in any of four connected
 * states. Changes to the connection's VpnState are forwarded as IsFeatureOn notifications.
 */
using System.ComponentModel;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Application.ViewModels.SidePanel.Connection;

namespace LorbeRel.Application.ViewModels.DashboardOld.VPN
{
    public class VPNViewModel : BaseDashboardOldFeatureViewModel
    {
        private ConnectionViewModel _connection;

        public ConnectionViewModel Connection
        {
            get => _connection;
            set
            {
                if (Equals(_connection, value))
                {
                    return;
                }

                _connection = value;
                // IsFeatureOn reads Connection, so replacing Connection must also refresh the
                // feature flag.
                NotifyOfPropertyChange(nameof(IsFeatureOn));
                NotifyOfPropertyChange();
            }
        }

        public SimpleChartViewModel Chart { get; }

        public ServersViewModel Servers { get; }

        public override bool IsFeatureOn => Connection.VpnState is ConnectionState.Connected
            or ConnectionState.MeshnetConnected
            or ConnectionState.AutoConnected
            or ConnectionState.OnTrustedNetwork;

        public VPNViewModel(
            ConnectionViewModel connection,
            SimpleChartViewModel chart,
            ServersViewModel servers)
        {
            Connection = connection;
            Chart = chart;
            Servers = servers;

            // ConductWith ties each child's activation and deactivation to this screen's
            // lifecycle.
            Connection.ConductWith(this);
            Servers.ConductWith(this);
            // Setting Parent lets SimpleChartViewModel recognise the servers list as belonging to
            // this VPN panel when it handles ViewModelStateChanged.
            Servers.Parent = this;
            Chart.ConductWith(this);

            Connection.PropertyChanged += ConnectionOnPropertyChanged;
        }

        private void ConnectionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only VpnState feeds IsFeatureOn, so other connection property changes are not
            // forwarded.
            if (e.PropertyName == nameof(ConnectionViewModel.VpnState))
            {
                NotifyOfPropertyChange(nameof(IsFeatureOn));
            }
        }
    }
}
