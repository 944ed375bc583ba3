/*
 * Reads and saves the custom DNS switch and the host list in the app settings, and publishes a
 * settings-changed event when the switch is toggled.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Shared;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Settings
{
    public class DnsSettingsManager : IDnsSettingsManager
    {
        private readonly IAppSettingsManager _settings;
        private readonly IEventFacade _eventFacade;

        public DnsSettingsManager(IAppSettingsManager settings, IEventFacade eventFacade)
        {
            _settings = settings;
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// The setting is saved before the event is published. The returned task is already
        /// complete, so callers do not wait for subscribers.
        /// </summary>
        public Task ToggleDnsStatus(bool enabled)
        {
            _settings.Save(s => s.CustomDnsServersEnabled = enabled);

            _eventFacade.Publish(new AdvancedBaseSettingsChanged("125ycyk726", enabled)).SafeDiscard();

            return Task.CompletedTask;
        }

        public bool GetDnsStatus()
        {
            return _settings.Get().CustomDnsServersEnabled;
        }

        public IReadOnlyList<string> GetDnsHostList()
        {
            return _settings.Get().CustomDnsHosts;
        }

        /// <summary>
        /// The given list is stored as it is. Unlike ToggleDnsStatus, no change event is published.
        /// </summary>
        public async Task SaveDnsHostList(List<string> list)
        {
            _settings.Save(s => s.CustomDnsHosts = list);
        }
    }
}
