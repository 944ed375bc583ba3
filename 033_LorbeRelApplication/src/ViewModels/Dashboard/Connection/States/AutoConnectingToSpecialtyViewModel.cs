/*
 * Holds the dashboard state shown while an automatic connection to a server group is still in
 * progress. Callers set it up in a chain with WithServer and WithServerGroup, and the view binds
 * to ServerName, ServerGroup and the translated ServerGroupName. Cancel publishes the cancel-click
 * events first, then shows the disable-auto-connect-on-untrusted message, and asks for a
 * disconnect only when that call returns false. The constructor subscribes to language changes so
 * the translated group name is raised again, and Dispose removes that subscription.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States
{
    public class AutoConnectingToSpecialtyViewModel : BaseConnectingViewModel, IDisposable
    {
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;
        private readonly ITranslationProvider _translationProvider;

        /// <summary>
        /// Setting the same group does nothing. A new group also raises ServerGroupName, because
        /// that property is computed from this one and has no setter of its own to notify the view.
        /// </summary>
        public ServerGroup ServerGroup
        {
            get => _serverGroup;
            private set
            {
                if (_serverGroup == value)
                {
                    return;
                }

                _serverGroup = value;
                NotifyOfPropertyChange(nameof(ServerGroupName));
                NotifyOfPropertyChange(nameof(ServerGroup));
            }
        }
        public string ServerName
        {
            get => _serverName;
            private set
            {
                // Ordinal comparison, so a change in letter case alone still counts as a new value
                // and raises the notification.
                if (string.Equals(_serverName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _serverName = value;
                NotifyOfPropertyChange(nameof(ServerName));
            }
        }
        /// <summary>
        /// Computed again on every read, so once a change notification is raised it reflects the
        /// current UI language.
        /// </summary>
        public string ServerGroupName => ServerGroup.GetTranslation();

        /// <summary>
        /// Starting group, used until WithServerGroup sets another.
        /// </summary>
        private ServerGroup _serverGroup = ServerGroup.Legacy_Default;
        private string _serverName = string.Empty;

        public AutoConnectingToSpecialtyViewModel(IEventFacade eventFacade,
            IVpnConnectionController vpnConnectionController,
            IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
            ITranslationProvider translationProvider)
            : base(eventFacade, vpnConnectionController)
        {
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
            _translationProvider = translationProvider;
            // This subscription must be paired with the call in Dispose, or the provider keeps
            // calling OnLanguageChanged after the view model is gone.
            _translationProvider.ExecuteOnLanguageChanged(OnLanguageChanged);
        }

        /// <summary>
        /// Returns the same instance so setup can be chained, as in
        /// WithServer(name).WithServerGroup(group).
        /// </summary>
        public AutoConnectingToSpecialtyViewModel WithServer(string serverName)
        {
            ServerName = serverName;
            return this;
        }
        public AutoConnectingToSpecialtyViewModel WithServerGroup(ServerGroup serverGroup)
        {
            ServerGroup = serverGroup;
            return this;
        }

        /// <summary>
        /// When the message box call yields true, Cancel ends without InitiateCancel, so no
        /// disconnect is requested. Only a false result goes on to disconnect.
        /// </summary>
        public override async Task Cancel()
        {
            // Published before the message box, so the click is recorded even when the cancel is
            // then abandoned.
            NotifyOfCancelClick();
            if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
            {
                return;
            }

            await InitiateCancel();
        }

        private void OnLanguageChanged(object? args, EventArgs eventArgs)
        {
            // Only the translated name depends on language. Raising it makes bindings read
            // ServerGroupName again, which runs GetTranslation with the new language.
            NotifyOfPropertyChange(nameof(ServerGroupName));
        }

        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(OnLanguageChanged);
        }
    }
}
