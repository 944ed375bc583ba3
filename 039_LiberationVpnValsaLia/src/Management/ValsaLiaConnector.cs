/*
 * Drives one ValsaLia adapter. The constructor creates the callbacks, re-raises their events as
 * this class's events and reads the library version, so valsalia.dll must be loadable at
 * construction. Connect, reconnect and disconnect each run their blocking native calls on a
 * thread-pool task. Connect failures, and reconnect failures, become ValsaLiaFailedException,
 * which is rethrown without the AggregateException wrapper. Reconnect first tries SetConfig on the
 * live handle and falls back to a full TurnOn only when that returns a negative code other than
 * -64.
 */
using Liberation.Vpn.ValsaLia.Extensions;
using Liberation.Vpn.ValsaLia.Logging;
using Liberation.Vpn.Utilities;
using Liberation.Vpn.VPN;
using Liberation.OS.IniConfig;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

#nullable disable
namespace Liberation.Vpn.ValsaLia.Management
{
    /// <summary>
    /// The class that adapted from the win-core.
    /// </summary>
    internal class ValsaLiaConnector : IValsaLiaConnector
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public string AdapterName { get; }

        /// <summary>
        /// Set once in the constructor from the string the native library returns for its version.
        /// </summary>
        public string ValsaLiaVersion { get; } = string.Empty;
        public FixedQueue<string> MessagesQueue => _valsaLiaCallbacks.MessagesQueue;

        private readonly ValsaLia _activeValsaLia;
        private readonly ValsaLiaCallbacks _valsaLiaCallbacks;
        /// <summary>
        /// Serialises SendConnectCommand calls; reconnect and disconnect do not take this lock.
        /// </summary>
        private readonly AsyncLock _lock;

        public ValsaLiaConnector(
            string adapterName,
            IValsaLiaBase valsaLiaBase)
        {
            _lock = new AsyncLock();
            AdapterName = adapterName;

            _valsaLiaCallbacks = new ValsaLiaCallbacks();
            // The forwarding handlers re-raise the callbacks' events with this connector as
            // sender; status integers are wrapped in ValsaliaStatusChangedEventArgs.
            _valsaLiaCallbacks.VpnReconnectOnErrorOccurred += OnVpnReconnectOnErrorOccurred;
            _valsaLiaCallbacks.ValsaliaStatusChanged += ValsaliaStatusChangedHandler;

            _log.Info("ValsaLiaConnector initialize");
            _activeValsaLia = new ValsaLia(valsaLiaBase);
            ValsaLiaVersion = _activeValsaLia.Version();
            _log.Info($"ValsaLiaConnector: ValsaLia library version: {ValsaLiaVersion} Process: {Environment.Is64BitProcess}");

            //keep the delegates to prevent GC from collecting them
            GC.KeepAlive(_valsaLiaCallbacks);

            _log.Info("ValsaLiaConnector: Logger set");
        }

        /// <summary>
        /// Turns ValsaLia off on a background task and logs any exception instead of rethrowing it,
        /// so the returned task always completes without fault.
        /// </summary>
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
                    _log.ErrorException("Failed to Turn off ValsaLia: " + e.Message, e);
                }
            });
        }

        public event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred;
        public event EventHandler<ValsaliaStatusChangedEventArgs> ValsaliaStatusChanged;

        public async Task SendConnectCommand(IniConfig connectionConfiguration, CancellationToken token)
        {
            try
            {
                // The token is honoured only while waiting for the lock. A cancellation there ends
                // in the OperationCanceledException handler below, so the caller's task still
                // completes normally.
                using var locker = await _lock.LockAsync(token);
                // TurnOn locks main thread until it fails or exits (main thread is turning off callbacks),
                // so execute this on separate thread and wait for results
                await Task.Run(() =>
                {
                    // Each callback delegate is passed through AsIntPtr at every connect;
                    // _valsaLiaCallbacks keeps the delegates themselves referenced.
                    var response = _activeValsaLia.TurnOn(
                        AdapterName,
                        connectionConfiguration,
                        _valsaLiaCallbacks.StateChangedEventCallback.AsIntPtr(),
                        _valsaLiaCallbacks.LoggerCallback.AsIntPtr(),
                        _valsaLiaCallbacks.EndpointCallback.AsIntPtr());

                    // TurnOn has failed - in 64-bit Windows version service must run as 64-bit process, but it's 32-bit process
                    if (response.CreateHandleResponse == -64)
                    {
                        throw new ValsaLiaFailedException("Failed to turn on ValsaLia: in 64-bit Windows version service must run as 64-bit process", null);
                    }

                    // Either code below zero is a failure. For example, (5, -1) means a handle was
                    // created but enabling failed, and the message shows the tuple as "(5, -1)".
                    if (response.CreateHandleResponse < 0
                        || response.EnableResponse < 0)
                    {
                        _log.Info($"Failed to turn on ValsaLia. Error: {response}");
                        throw new ValsaLiaFailedException($"Failed to turn on ValsaLia. Error: {response}", null);
                    }

                    _log.Info("ValsaLia turned on");

                    return Task.CompletedTask;
                })
                .ContinueWith(t =>
                {
                    // Rethrow remaining exception on ValsaLia manager thread for proper error handling
                    if (t.IsFaulted)
                        throw t.Exception.InnerException == null ? t.Exception : t.Exception.InnerException;
                }, CancellationToken.None);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is logged and swallowed rather than passed to the caller.
                _log.Info("Connection task was cancelled");
            }
        }

        public Task SendReconnectCommand(IniConfig connectionConfiguration)
        {
            return Task.Run(() =>
                {
                    //Call ValsaLia.SetConfig first. This method will handle ongoing event
                    //re-connects by only re-syncing endpoints and peers.
                    var nlResponse = _activeValsaLia.SetConfig(connectionConfiguration);

                    // ValsaLia.SetConfig has failed - in 64-bit Windows version service must run as 64-bit process, but it's 32-bit process
                    if (nlResponse == -64)
                    {
                        throw new ValsaLiaFailedException("Failed to reconnect ValsaLia: in 64-bit Windows version service must run as 64-bit process", null);
                    }

                    // Any other negative code leads to a full TurnOn, which creates a new handle
                    // through the base and enables it.
                    if (nlResponse < 0)
                    {
                        _log.Error("SetConfig failed. Try to TurnON");

                        //set config has failed, tear down the interface.
                        var response = _activeValsaLia.TurnOn(
                            AdapterName,
                            connectionConfiguration,
                            Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.StateChangedEventCallback),
                            Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.LoggerCallback),
                            Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.EndpointCallback));

                        // Same rule as connect: if either code is negative, the reconnect fails
                        // with ValsaLiaFailedException.
                        if (response.CreateHandleResponse < 0
                            || response.EnableResponse < 0)
                        {
                            _log.Info($"Failed to reconnect ValsaLia. Error: {response}");
                            throw new ValsaLiaFailedException($"Failed to turn on ValsaLia. Error: {response}", null);
                        }
                    }

                    _log.Info($"Reconnected successfully");
                })
                .ContinueWith(t =>
                {
                    // Rethrow remaining exception on ValsaLia manager thread for proper error handling
                    if (t.IsFaulted)
                        throw t.Exception.InnerException == null ? t.Exception : t.Exception.InnerException;
                });
        }

        /// <summary>
        /// Unlike Deinitialize, this method does not catch exceptions from TurnOff, so they fault
        /// the returned task.
        /// </summary>
        public Task SendDisconnectCommand()
        {
            return Task.Run(() =>
            {
                // TurnOff locks main thread until it finishes, so execute this on separate thread and wait for results
                _log.Info($"Turn off ValsaLia connection");
                _activeValsaLia.TurnOff();
                _log.Info($"Turn off ValsaLia connection finish");

                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Returns 0 when the LUID lookup throws, so 0 also serves as the failure value.
        /// </summary>
        public ulong GetAdapterLuid()
        {
            try
            {
                _log.Info($"Getting Luid");
                var adapterLuid = _activeValsaLia.GetLUID();
                _log.Info($"Current adapter Luid: {adapterLuid}");
                return adapterLuid;
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to get Adapter Luid", e);
                return 0;
            }
        }

        private void OnVpnReconnectOnErrorOccurred(object sender, VpnReconnectOnErrorOccurredEventArgs e)
        {
            VpnReconnectOnErrorOccurred?.Invoke(this, e);
        }

        private void ValsaliaStatusChangedHandler(object sender, int status)
        {
            ValsaliaStatusChanged?.Invoke(this, new ValsaliaStatusChangedEventArgs(status));
        }
    }
}
