/*
 * Turns the packet-divert internet kill switch on and off. DisableInternet enables it with the
 * given app and interface whitelists, the repository's server list and an incoming-connection
 * flag. If the switch is already on and a forced update is asked for, it reapplies those rules
 * instead. EnableInternet turns the switch off if it is on. Both methods catch every exception,
 * log it and send it to crash reporting, so a failure inside them does not propagate to callers.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Liberation.PacketDivert;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Service.Meshnet;
using LorbeRel.Service.Settings;

namespace LorbeRel.Service.InternetKillSwitch
{
    public class InternetKillSwitchManager : IInternetKillSwitchManager
    {
        private readonly IPacketDivertManager _packetDivertManager;
        private readonly ICrashReporting _crashReporting;
        private readonly ILogger _log;
        private readonly ISettingsManager _settings;
        private readonly IDerpServersRepository _derpServersRepository;

        public InternetKillSwitchManager(IPacketDivertManager packetDivertManager,
            ICrashReporting crashReporting,
            ISettingsManager settings,
            IDerpServersRepository derpServersRepository,
            ILogger<InternetKillSwitchManager> logger)
        {
            _packetDivertManager = packetDivertManager;
            _crashReporting = crashReporting;
            _settings = settings;
            _derpServersRepository = derpServersRepository;
            _log = logger;
        }

        public void DisableInternet(IEnumerable<string> appsToWhitelist,
            IEnumerable<string> whitelistedInterfaces,
            bool forceUpdateKillSwitch,
            bool disableAllowIncomingConnection = false)
        {
            try
            {
                // When the kill switch is already on, a call without forceUpdateKillSwitch does
                // nothing, so repeated calls don't rebuild the rules. With the flag set,
                // ReapplyKillSwitch replaces the active rules with the new whitelists.
                if (_packetDivertManager.IsInternetKillSwitchEnabled())
                {
                    if (forceUpdateKillSwitch)
                    {
                        ReapplyKillSwitch(appsToWhitelist, whitelistedInterfaces, disableAllowIncomingConnection);
                    }
                    return;
                }

                _log.LogInformation("Disabling internet");
                _packetDivertManager.EnableInternetKillSwitch(
                    appsToWhitelist,
                    whitelistedInterfaces,
                    _derpServersRepository.Get(20),
                    !disableAllowIncomingConnection && _settings.GetAllowIncomingConnection());
            }
            catch (Exception ex)
            {
                // On any failure, including one during a reapply, the kill switch is turned off if
                // it reports enabled, which leaves internet open. EnableInternet catches its own
                // exceptions, so the logging and reporting below still run.
                EnableInternet();
                _log.LogError(ex, "Failed to use KillSwitch");
                _crashReporting.SendException(
                    new KillSwitchException("Failed to use PacketDivert KillSwitch", ex));
            }
        }

        private void ReapplyKillSwitch(IEnumerable<string> appsToWhitelist,
            IEnumerable<string> whitelistedInterface,
            bool disableAllowIncomingConnection)
        {
            _log.LogInformation("Using ReapplyKillSwitch to Force update DisableInternet");
            // Uses the same server list and incoming-connection rule as the first enable, so a
            // reapply differs only in the whitelists passed.
            _packetDivertManager.ReapplyInternetKillSwitch(
                appsToWhitelist,
                whitelistedInterface,
                _derpServersRepository.Get(20),
                !disableAllowIncomingConnection && _settings.GetAllowIncomingConnection());
        }

        public void EnableInternet()
        {
            try
            {
                // Returns early when the kill switch is already off. This lets it be called when
                // the state is unknown, as DisableInternet's failure path does.
                if (!_packetDivertManager.IsInternetKillSwitchEnabled())
                {
                    return;
                }

                _log.LogInformation("Enabling internet");
                _packetDivertManager.DisableInternetKillSwitch();
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Failed to enable internet");
                _crashReporting.SendException(
                    new KillSwitchException("Failed to enable internet", ex));
            }
        }
    }
}
