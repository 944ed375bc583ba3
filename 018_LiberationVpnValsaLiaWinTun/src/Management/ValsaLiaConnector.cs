/*
 * Drives the native tunnel through a ValsaLia wrapper built in the constructor, which also reads
 * the library version. Connect and reconnect call TurnOn with function pointers taken from one
 * shared ValsaLiaCallbacks object; reconnect tries SetConfig first. Negative native codes become
 * ValsaLiaFailedException, and faults are unwrapped so callers see that exception directly. Events
 * raised by the callbacks object are re-raised with this connector as sender. Disconnect and
 * deinitialize both call TurnOff on a pool thread, but only deinitialize logs and swallows its
 * errors.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.ValsaLia.WinTun.Logging;
using Liberation.Vpn.Utilities;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.ValsaLia.WinTun.Management
{
    internal class ValsaLiaConnector : IValsaLiaConnector
    {
        private readonly ValsaLia      _activeValsaLia;
        private readonly ValsaLiaCallbacks _valsaLiaCallbacks;
        /// <summary>
        /// Serializes SendConnectCommand calls, so two connects run one after another; reconnect,
        /// disconnect and deinitialize do not take it.
        /// </summary>
        private readonly AsyncLock _lock;

        public string AdapterName { get; }
        public FixedQueue<string> MessagesQueue => _valsaLiaCallbacks.MessagesQueue;

        readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public string ValsaLiaVersion { get; } = string.Empty;

        public ValsaLiaConnector(string adapterName, ValsaLiaBase valsaLiaBase)
        {
            _lock = new AsyncLock();
            AdapterName = adapterName;
            // One callbacks object serves every TurnOn call, and its events are forwarded through
            // this connector's own events.
            _valsaLiaCallbacks = new ValsaLiaCallbacks();
            _valsaLiaCallbacks.VpnReconnectOnErrorOccurred += OnVpnReconnectOnErrorOccurred;
            _valsaLiaCallbacks.ValsaliaStatusChanged += ValsaliaStatusChangedHandler;
            _log.Info("ValsaLiaConnector initialize");
            _activeValsaLia = new ValsaLia(valsaLiaBase);
            // The version is read once here; a throw from the wrapper constructor or from Version
            // escapes the constructor.
            ValsaLiaVersion = _activeValsaLia.Version();
            _log.Info($"ValsaLiaConnector: ValsaLia library version: {ValsaLiaVersion} Process: {Environment.Is64BitProcess.ToString()}");
            GC.KeepAlive(_valsaLiaCallbacks);
            _log.Info("ValsaLiaConnector: Logger set");
        }

        public Task Deinitialize()
        {
            return Task.Run(() =>
            {
                try
                {
                    _log.Info("Turn off ValsaLia");
                    _activeValsaLia.TurnOff();
                    _log.Info("Turn off ValsaLia finished");
                }
                catch (Exception e)
                {
                    // Errors from TurnOff are logged and not rethrown, so the returned task does
                    // not fault on them.
                    _log.ErrorException($"Failed to Turn off ValsaLia: {e.Message}", e);
                }
            });
        }
        public event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred;
        public event EventHandler<ValsaliaStatusChangedEventArgs> ValsaliaStatusChanged;

        public async Task SendConnectCommand(string connectionConfiguration, CancellationToken token)
        {
            try
            {
                // The token is used only while waiting for the lock; once TurnOn starts, it runs
                // to completion. A cancelled wait lands in the catch below.
                using (await _lock.LockAsync(token))
                {
                    await Task.Run(() =>
                    {
                        // Both codes are checked. For example, (0, 0) succeeds, while (0, -3) or
                        // (-1, 0) throw the generic error. A returnValue of -64 gets the
                        // process-bitness message whatever statusValue is.
                        var (returnValue, statusValue) = _activeValsaLia.TurnOn(AdapterName, connectionConfiguration,
                            Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.StateChangedEventCallback),
                            Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.LoggerCallback),
                            Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.EndpointCallback)
                            );
                        if (returnValue == -64)
                        {
                            throw new ValsaLiaFailedException(
                                "Failed to turn on ValsaLia: in 64-bit Windows version service must run as 64-bit process", null, VpnErrorType.UnexpectedlyDroppedConnection);
                        }
                        else if (returnValue < 0 || statusValue < 0)
                        {
                            _log.Info($"Failed to turn on ValsaLia. Error: {(returnValue, statusValue)}");
                            throw new ValsaLiaFailedException($"Failed to turn on ValsaLia. Error: {(returnValue, statusValue)}", null, VpnErrorType.UnexpectedlyDroppedConnection);
                        }
                        _log.Info("ValsaLia turned on");
                        // Task.Run unwraps this returned task, so the outer task completes when
                        // the lambda does.
                        return Task.CompletedTask;
                    }).ContinueWith(t =>
                    {
                        // Rethrows the inner exception so callers see a ValsaLiaFailedException
                        // rather than an AggregateException.
                        if (!t.IsFaulted) return;
                        throw t.Exception?.InnerException == null ? t.Exception : t.Exception.InnerException;
                    });
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is logged and not rethrown, so the method's task ends in the
                // RanToCompletion state.
                _log.Info("Connection task was cancelled");
            }
        }
        public Task SendReconnectCommand(string connectionConfiguration)
        {
            return Task.Run(() =>
            {
                // SetConfig updates the running tunnel. -64 throws, any other negative value falls
                // back to a full TurnOn with the same callbacks, and zero or above counts as
                // success.
                var status = _activeValsaLia.SetConfig(connectionConfiguration);
                if (status == -64)
                {
                    throw new ValsaLiaFailedException(
                        "Failed to reconnect ValsaLia: in 64-bit Windows version service must run as 64-bit process", null, VpnErrorType.UnexpectedlyDroppedConnection);
                }
                else if (status < 0)
                {
                    _log.Error("SetConfig failed. Try to TurnON");
                    // -64 is not singled out on this path, so it gets the generic message; the
                    // same rule as in connect applies, where a negative returnValue or statusValue
                    // throws.
                    var (returnValue, statusValue) = _activeValsaLia.TurnOn(AdapterName, connectionConfiguration,
                        Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.StateChangedEventCallback),
                        Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.LoggerCallback),
                        Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.EndpointCallback)
                    );
                    if (returnValue < 0 || statusValue < 0)
                    {
                        _log.Info($"Failed to reconnect ValsaLia. Error: {(returnValue, statusValue)}");
                        throw new ValsaLiaFailedException($"Failed to turn on ValsaLia. Error: {(returnValue, statusValue)}", null, VpnErrorType.UnexpectedlyDroppedConnection);
                    }
                }
                _log.Info("Reconnected successfully");
            }).ContinueWith(t =>
            {
                // This is the same unwrapping as in SendConnectCommand, so faults surface as
                // ValsaLiaFailedException rather than AggregateException.
                if (!t.IsFaulted) return;
                throw t.Exception?.InnerException == null ? t.Exception : t.Exception.InnerException;
            });
        }

        public Task SendDisconnectCommand()
        {
            // Unlike Deinitialize, errors from TurnOff are not caught here, so they fault the
            // returned task.
            return Task.Run(() =>
            {
                _log.Info("Turn off ValsaLia connection");
                _activeValsaLia.TurnOff();
                _log.Info("Turn off ValsaLia connection finish");
                return Task.CompletedTask;
            });
        }

        public ulong GetAdapterLuid()
        {
            try
            {
                _log.Info("Getting Luid");
                var adapterLuid = _activeValsaLia.GetLUID();
                _log.Info($"Current adapter Luid: {adapterLuid}");
                return adapterLuid;
            }
            catch (Exception ex)
            {
                _log.ErrorException("Failed to get Adapter Luid", ex);
                // Any failure is logged and reported as 0 instead of being thrown.
                return 0;
            }
        }

        private void OnVpnReconnectOnErrorOccurred(object sender, VpnReconnectOnErrorOccurredEventArgs e)
        {
            VpnReconnectOnErrorOccurred?.Invoke(this, e);
        }

        private void ValsaliaStatusChangedHandler(object sender, int status)
        {
            // The native status passes through unchanged, and the LUID slot is always 0 here.
            ValsaliaStatusChanged?.Invoke(this, new ValsaliaStatusChangedEventArgs(status, 0));
        }

        /// <summary>
        /// Checks ValsaLia status and call handling actions
        /// </summary>
        private void ValsaLiaStatusHandler(int status)
        {
            // 0 returns normally, -99 asks for a Windows restart, -64 reports the wrong process
            // type, and any other value throws the generic error.
            if (status == -99)
            {
                throw new ValsaLiaFailedException(
                    "Failed to turn on ValsaLia: Windows restart is required", null, VpnErrorType.UnexpectedlyDroppedConnection);
            }
            else if (status == -64)
            {
                throw new ValsaLiaFailedException(
                    "Failed to turn on ValsaLia: Windows version service does not run as correct process", null, VpnErrorType.UnexpectedlyDroppedConnection);
            }
            else if (status != 0)
            {
                _log.Info($"Failed to turn on ValsaLia {status}");
                throw new ValsaLiaFailedException(
                    "ValsaLia error", null, VpnErrorType.UnexpectedlyDroppedConnection);
            }
        }
    }
}
