/*
 * Holds the public IP address, ISP name and dedicated-IP flag shown on the dashboard, plus loading
 * and failure flags. Each of these raises a property-change notification only when its value
 * actually changes. LoadIpIspInformation runs loads one at a time through an async lock, waits a
 * remotely configured delay, fetches insights from the IP provider and passes them to
 * UpdateIspInformation. After startup it subscribes to NetworkInterfaceChanged, and each such
 * event starts a silent reload limited to one minute. Any cancellation or error during a load ends
 * with the waiting flag cleared and the failure flag set.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.IP;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.IP;
using System.Threading;
using LorbeRel.Core.Concurrency;

namespace LorbeRel.Application.UIServices.Dashboards.IpInfo
{
    public class IPAndIspInfo : PropertyChangedBase, IIPAndIspInfo, IAfterStartup
    {
        private readonly ILogger<IPAndIspInfo> _log;
        private readonly IIpProvider _ipProvider;
        private readonly IVpnConnectionStateService _vpnConnectionStateService;
        private readonly IEventTarget _eventTarget;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;

        /// <summary>
        /// Upper limit for a reload started by a network interface change; the linked token is
        /// cancelled once it has passed.
        /// </summary>
        private readonly TimeSpan _timeout = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Makes overlapping calls run one after another, so their flag updates do not interleave.
        /// </summary>
        private readonly AsyncLock _lock = new();

        private bool _isWaitingForIpData;
        public bool IsWaitingForIpData
        {
            get => _isWaitingForIpData;
            set
            {
                if (_isWaitingForIpData == value)
                    return;
                _isWaitingForIpData = value;
                NotifyOfPropertyChange();
            }
        }

        private bool _isIpLoadingFailure;
        public bool IsIpLoadingFailure
        {
            get => _isIpLoadingFailure;
            set
            {
                if (_isIpLoadingFailure == value)
                    return;
                _isIpLoadingFailure = value;
                NotifyOfPropertyChange();
            }
        }

        private string _ipAddress = string.Empty;
        public string IpAddress
        {
            get => _ipAddress;
            private set
            {
                // Ordinal comparison: values that differ only in case still count as a change and
                // raise a notification.
                if (string.Equals(_ipAddress, value, StringComparison.Ordinal))
                {
                    return;
                }

                _ipAddress = value;
                NotifyOfPropertyChange();
            }
        }

        private string _ispName = string.Empty;
        public string IspName
        {
            get => _ispName;
            private set
            {
                if (string.Equals(_ispName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _ispName = value;
                NotifyOfPropertyChange();
            }
        }

        private bool _isDedicatedIp;
        public bool IsDedicatedIp
        {
            get => _isDedicatedIp;
            private set
            {
                if (_isDedicatedIp == value)
                {
                    return;
                }

                _isDedicatedIp = value;
                NotifyOfPropertyChange();
            }
        }

        public IPAndIspInfo(
            ILogger<IPAndIspInfo> log,
            IIpProvider ipProvider,
            IVpnConnectionStateService vpnConnectionStateService,
            IEventTarget eventTarget,
            IOptionsMonitor<RemoteConfigDto> remoteConfig)
        {
            _log = log;
            _ipProvider = ipProvider;
            _vpnConnectionStateService = vpnConnectionStateService;
            _eventTarget = eventTarget;
            _remoteConfig = remoteConfig;
        }

        public async Task LoadIpIspInformation()
        {
            await LoadIpIspInformation(CancellationToken.None);
        }

        /// <summary>
        /// silently skips turning on IsWaitingForIpData, so a background reload keeps the current
        /// values on screen without a waiting state; the failure flag is still reset.
        /// </summary>
        public async Task LoadIpIspInformation(CancellationToken cancellationToken, bool silently = false)
        {
            try
            {
                // Waiting for the lock also honours the token, so a cancelled caller can leave
                // before its turn and ends in the cancellation branch.
                using var _ = await _lock.LockAsync(cancellationToken);
                if (!silently)
                {
                    IsWaitingForIpData = true;
                }
                IsIpLoadingFailure = false;
                // The remote value is a TimeSpan, so the TimeSpan overload of Task.Delay waits
                // for it. A cancelled wait ends in the cancellation branch.
                await Task.Delay(_remoteConfig.CurrentValue.IpAndIspInformationDelayLengthSeconds, cancellationToken);

                // Provider errors fall to the general catch below; they give the same flag result
                // as a cancellation but are logged as an error.
                var ipInfo = await _ipProvider.GetIpInsightsInformation(cancellationToken)
                    .ConfigureAwait(false);
                UpdateIspInformation(ipInfo);
            }
            catch (OperationCanceledException)
            {
                _log.LogWarning("Ip and ISP information load was cancelled before it completed");
                FailLoading();
            }
            catch (Exception e)
            {
                _log.LogError(e, "Ip and ISP information load did not complete");
                FailLoading();
            }
        }

        public void UpdateIspInformation(IpInsightsInformation ipInsightsInformation)
        {
            // A result whose IsLoaded is false only changes the flags; the previous IP and ISP
            // values remain.
            if (ipInsightsInformation.IsLoaded)
            {
                IpAddress = ipInsightsInformation.Ip;
                IspName = ipInsightsInformation.IspName;
                IsWaitingForIpData = false;
                IsIpLoadingFailure = false;
                // False when the current state has no active server.
                IsDedicatedIp = _vpnConnectionStateService.CurrentState.ActiveServer?.MetaData.IsDedicatedIpServer ?? false;
                return;
            }

            _log.LogError($"Ip address was not resolved or resolved with an error");
            IsWaitingForIpData = false;
            IsIpLoadingFailure = true;
        }

        private void FailLoading()
        {
            IsWaitingForIpData = false;
            IsIpLoadingFailure = true;
        }

        public Task OnAfterStartup()
        {
            // The subscription starts only here, so this class does not handle
            // NetworkInterfaceChanged events raised before OnAfterStartup.
            _eventTarget.Subscribe<NetworkInterfaceChanged>(Handle);
            return Task.CompletedTask;
        }

        private async Task Handle(NetworkInterfaceChanged message, CancellationToken token)
        {
            // Linked to the incoming token, so either the caller's cancellation or the one-minute
            // timeout stops the load.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(token);
            cts.CancelAfter(_timeout);
            await LoadIpIspInformation(cts.Token, silently: true).ConfigureAwait(false);
        }
    }
}
