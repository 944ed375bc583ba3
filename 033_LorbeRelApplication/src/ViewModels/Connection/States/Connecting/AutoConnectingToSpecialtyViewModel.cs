/*
 * Backs the screen shown while an automatic connection to a server in a particular group is under
 * way, and exposes the server name, the group and a translated group label for binding. Callers
 * configure it by chaining WithServer and WithServerGroup, whose private setters raise change
 * notifications only when the value really differs. The constructor subscribes to language changes
 * so that the translated label is re-read. Dispose removes that subscription, so Dispose must be
 * called when the view model is dropped. Cancel reports the click, then lets a prompt stop the
 * cancellation before handing off to the base class.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Connection.States.Connecting
{
    public class AutoConnectingToSpecialtyViewModel : BaseConnectingViewModel, IDisposable
    {
        private ServerGroup _serverGroup = ServerGroup.Standard;
        private string _serverName = string.Empty;
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;
        private readonly ITranslationProvider _translationProvider;

        public ServerGroup ServerGroup
        {
            get => _serverGroup;
            private set
            {
                // An equal value returns early so bindings are not refreshed needlessly.
                // ServerGroupName is raised as well because it is derived from this field.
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
                // Ordinal comparison means a change in letter case alone still counts as a new
                // value and raises the notification.
                if (string.Equals(_serverName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _serverName = value;
                NotifyOfPropertyChange(nameof(ServerName));
            }
        }

        public string ServerGroupName => ServerGroup.Translate();

        public AutoConnectingToSpecialtyViewModel(
            IEventFacade eventFacade,
            IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
            IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
            ITranslationProvider translationProvider)
            : base(featureConfig, eventFacade)
        {
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
            _translationProvider = translationProvider;

            // OnLanguageChanged is subscribed here and removed only in Dispose, so this instance
            // stays subscribed until it is disposed.
            _translationProvider.ExecuteOnLanguageChanged(OnLanguageChanged);
        }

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

        public override async Task Cancel()
        {
            NotifyOfCancelClick();
            // When the prompt returns true the method stops here and InitiateCancel is not called.
            // The click has already been reported either way.
            if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
            {
                return;
            }

            await InitiateCancel();
        }

        private void OnLanguageChanged(object? args, EventArgs eventArgs)
        {
            // Only the derived label is raised, because ServerName and ServerGroup themselves do
            // not change with the language.
            NotifyOfPropertyChange(nameof(ServerGroupName));
        }

        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(OnLanguageChanged);
        }
    }
}
