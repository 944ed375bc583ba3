/*
 * Keeps the local network block in line with the stored setting. At startup OnAfterInit reads the
 * saved flag and applies it. SetLocalNetworkBlock saves the new flag first and then applies it
 * through LocalNetworkBlocker, so the saved value is what the next startup restores.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using IAppEvent = LorbeRel.Core.Interfaces.Startup.IAppEvent;
using LorbeRel.Service.Settings;

namespace LorbeRel.Service.LocalNetworking
{
    public class LocalNetworkBlockSettingsManager : IAfterInit, IAppEvent
    {
        private readonly ILogger _log;
        private readonly LocalNetworkBlocker _localNetworkBlocker;
        private readonly ISettingsManager _settingsManager;

        public LocalNetworkBlockSettingsManager(
            LocalNetworkBlocker localNetworkBlocker,
            ISettingsManager settingsManager,
            ILogger<LocalNetworkBlockSettingsManager> logger)
        {
            _localNetworkBlocker = localNetworkBlocker;
            _settingsManager = settingsManager;
            _log = logger;
        }

        public Task SetLocalNetworkBlock(bool enable)
        {
            _settingsManager.SetLocalNetworkBlockSettings(enable);
            return ToggleBlock(enable);
        }

        /// <summary>
        /// Both branches return the blocker's task. The blocker logs and reports packet-divert
        /// failures itself, so such a failure does not fault the returned task.
        /// </summary>
        private Task ToggleBlock(bool enable)
        {
            if (enable)
            {
                _log.LogInformation("Blocking local network.");
                return _localNetworkBlocker.Block();
            }

            _log.LogInformation("Unblocking local network.");
            return _localNetworkBlocker.Unblock();
        }

        public Task OnAfterInit()
        {
            bool isLocalNetworkBlockEnabled = _settingsManager.GetLocalNetworkBlockSettings();
            return ToggleBlock(isLocalNetworkBlockEnabled);
        }
    }
}
