/*
 * Resolves the external IP after the VPN reports Connected and reports the outcome through two
 * events. UpdateVpnState records every state it receives, but only a Connected state that arrives
 * while no resolve is running starts one. That resolve waits, queries the IP provider with a
 * timeout, and re-checks the latest recorded state before and after the query, so a disconnect in
 * the meantime suppresses any event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Models.IP;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Core.Services.IP
{
    public class CurrentIpObserver
    {
        private readonly IIpProvider _ipProvider;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        private VpnState _currentVpnState;
        /// <summary>
        /// Guards against overlapping resolves; while it is true, further Connected updates only
        /// refresh _currentVpnState.
        /// </summary>
        private bool _isIpResolvingInProgress;

        public event EventHandler ExternalIpResolveFailed;
        public event EventHandler<IpResolvedEventArgs> ExternalIpResolved;

        public CurrentIpObserver(IIpProvider ipProvider)
        {
            _ipProvider = ipProvider;
        }

        public async Task UpdateVpnState(VpnState vpnState)
        {
            _currentVpnState = vpnState;
            if (!_isIpResolvingInProgress && vpnState == VpnState.Connected)
            {
                // Set before the delay so that calls arriving during the 15-second wait do not
                // start a second resolve.
                _isIpResolvingInProgress = true;
                // Let connection stabilize.
                await Task.Delay(TimeSpan.FromSeconds(15));

                // The timeout starts after the delay: with Connected at 0s, the query starts at
                // 15s and is cancelled at about 45s if the provider has not answered, which raises
                // ExternalIpResolveFailed.
                using (var cancellationSource = new CancellationTokenSource(TimeSpan.FromSeconds(30)))
                {
                    try
                    {
                        if (_currentVpnState != VpnState.Connected)
                        {
                            return; // VPN already disconnected, so resolving current IP is not possible
                        }

                        var ip = await _ipProvider.GetIpInsightsInformation(cancellationSource.Token);
                        if (_currentVpnState != VpnState.Connected)
                        {
                            return; // VPN already disconnected, so resolved IP is obsolete
                        }

                        RaiseIpResolved(ip);
                    }
                    catch (OperationCanceledException)
                    {
                        RaiseIpResolveFailed();
                    }
                    catch (LorbeRelCoreException)
                    {
                        RaiseIpResolveFailed();
                    }
                    catch (Exception error)
                    {
                        // Other errors are only logged and neither event is raised.
                        _log.Error($"Failed to observe current IP: {error}");
                    }
                    finally
                    {
                        // This also runs on the early returns, so a later Connected state can
                        // resolve again.
                        _isIpResolvingInProgress = false;
                    }
                }
            }
        }

        private void RaiseIpResolved(IpInsightsInformation ip)
        {
            ExternalIpResolved?.Invoke(this, new IpResolvedEventArgs(ip));
        }

        private void RaiseIpResolveFailed()
        {
            ExternalIpResolveFailed?.Invoke(this, EventArgs.Empty);
        }
    }
}
