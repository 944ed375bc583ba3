/*
 * Drives the meshnet lifecycle over the native wrapper and keeps a state value that moves between
 * Off, Starting, Connected and Stopping. It turns negative native codes into MeshnetException.
 * Enable is serialized by an async lock and proceeds only from Off; disable and the peer calls run
 * without that lock. Key generation and setup run on the thread pool, so their errors surface on
 * the returned task. A single callbacks object supplies the delegates given to native enable, and
 * its endpoint changes are re-raised as this class's own event.
 */
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.ValsaLia.WinTun.Logging;
using Liberation.Vpn.ValsaLia.WinTun.Management;
using Liberation.Vpn.ValsaLia.WinTun.Meshnet.Exceptions;
using Liberation.Vpn.ValsaLia.WinTun.Meshnet.Interfaces;
using Liberation.Vpn.Utilities;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace Liberation.Vpn.ValsaLia.WinTun.Meshnet
{
    internal class MeshnetConnector : IMeshnetConnector
    {
        /// <summary>
        /// 32 bytes is both the size of the private key buffer and the number of bytes read back
        /// for the public key.
        /// </summary>
        private const int SizeOfPrivateKey = 32;
        private readonly Meshnet _meshnet;
        private readonly ValsaLiaCallbacks _valsaLiaCallbacks;
        private readonly AsyncLock _lock;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private MeshnetState _meshnetState = MeshnetState.Off;

        public MeshnetConnector(string adapterName, ValsaLiaBase valsaLiaBase)
        {
            _lock = new AsyncLock();
            _meshnet = new Meshnet(adapterName, valsaLiaBase);
            // The field keeps the callbacks object referenced for the connector's lifetime, which
            // keeps alive the delegates whose function pointers are passed to native code.
            _valsaLiaCallbacks = new ValsaLiaCallbacks();
            _valsaLiaCallbacks.EndpointChanged += EndpointChangedHandler;
            GC.KeepAlive(_valsaLiaCallbacks);
        }

        public FixedQueue<string> MessagesQueue => _valsaLiaCallbacks.MessagesQueue;

        public Task<List<string>> GenerateKeys()
        {
            var result = new List<string>();
            try
            {
                // Exceptions thrown inside Task.Run fault the returned task instead of propagating
                // here, so the surrounding catch only covers starting the task.
                var processTask = Task.Run(() =>
                {
                    var pointer = Marshal.AllocHGlobal(SizeOfPrivateKey);
                    var generationResult = _meshnet.MeshnetGeneratePrivateKey(pointer);

                    if (generationResult < 0)
                    {
                        // On failure the private key buffer is freed before the exception is
                        // thrown, so it is not leaked.
                        Marshal.FreeHGlobal(pointer);
                        _log.Info($"Meshnet private key failed generation response: {generationResult}");
                        throw new MeshnetException("Meshnet failed to generate private key");
                    }

                    var publicPointer = _meshnet.MeshnetGeneratePublicKey(pointer);

                    // The result list holds the private key first and the public key second, each
                    // as a 44-character base64 string made from 32 bytes.
                    result.Add(PtrToStringBase64(pointer));
                    result.Add(PtrToStringBase64(publicPointer));

                    Marshal.FreeHGlobal(pointer);
                    Marshal.FreeHGlobal(publicPointer);

                    return result;
                });
                return processTask;
            }
            catch (Exception e)
            {
                throw new MeshnetException("Meshnet failed to generate keys", e);
            }
        }

        public async Task EnableMeshnet()
        {
            try
            {
                // Concurrent callers queue on the lock; once the first one moves the state off
                // Off, later callers log and return without calling native enable.
                using (await _lock.LockAsync())
                {
                    if (_meshnetState != MeshnetState.Off)
                    {
                        _log.Info($"Not turning on Meshnet, because the state is {_meshnetState}.");
                        return;
                    }


                    // Starting is visible through GetMeshnetState while the native enable call is
                    // in progress.
                    _meshnetState = MeshnetState.Starting;

                    // start up
                    var success = _meshnet.MeshnetEnable(
                        Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.StateChangedEventCallback),
                        Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.LoggerCallback),
                        Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.EndpointCallback));

                    if (success)
                    {
                        _meshnetState = MeshnetState.Connected;
                        return;
                    }
                    _meshnetState = MeshnetState.Off;
                    throw new MeshnetException("Meshnet failed on enable");
                }
            }
            catch (Exception e)
            {
                // This catch also receives the exception thrown just above, so every failure path
                // ends with the state back at Off.
                _meshnetState = MeshnetState.Off;
                throw new MeshnetException("Meshnet failed on enable", e);
            }
        }

        public Task DisableMeshnet()
        {
            try
            {
                // Only an exception leaves the state anywhere but Off. An already-disabled session
                // still ends at Off, while any other failure restores Connected.
                _meshnetState = MeshnetState.Stopping;
                _meshnet.MeshnetDisable();
                _meshnetState = MeshnetState.Off;
                return Task.CompletedTask;
            }
            catch (MeshnetAlreadyDisabledException e)
            {
                _meshnetState = MeshnetState.Off;
                throw new MeshnetAlreadyDisabledException("Meshnet already disabled.", e);
            }
            catch (Exception e)
            {
                _meshnetState = MeshnetState.Connected;
                throw new MeshnetException("Meshnet failed on disable", e);
            }
        }

        public Task MeshnetSetup(string privateKey, string meshnetConfiguration)
        {
            try
            {
                var mySetupTask = Task.Run(() =>
                {
                    var setupResult = _meshnet.MeshnetSetup(privateKey, meshnetConfiguration);
                    // Codes of 0 or more count as success, and -2 is accepted as well. For
                    // example, -1 throws, while -2 logs success.
                    if (setupResult < 0 && setupResult != -2)
                    {
                        _log.Info($"Failed to setup meshnet code: {setupResult}");
                        throw new MeshnetException($"Meshnet failed with setup. Return code: {setupResult}");
                    }

                    _log.Info("Meshnet setup success");
                    // Task.Run unwraps the Task returned by the lambda, so the caller's task
                    // completes when setup finishes.
                    return Task.CompletedTask;
                });
                return mySetupTask;
            }
            catch (Exception e)
            {
                throw new MeshnetException("Meshnet failed with setup", e);
            }
        }

        public Task MeshnetRemovePeer(string publicKey)
        {
            try
            {
                // Runs synchronously on the caller's thread and returns an already completed task;
                // the exception thrown below is wrapped again by the catch.
                var result = _meshnet.RemovePeer(publicKey);
                if (result < 0)
                {
                    _log.Info($"Meshnet failed to delete device: {result}");
                    throw new MeshnetException("Meshnet failed to delete device");
                }

                return Task.CompletedTask;
            }

            catch (Exception e)
            {
                throw new MeshnetException("Meshnet failed to delete device", e);
            }
        }

        public Task MeshnetPeerFilter(string publicKey, bool block)
        {
            // This text is used only in log and exception messages.
            string filterText = block ? "block" : "unblock";
            try
            {
                var result = _meshnet.PeerFilter(publicKey, block);
                if (result < 0)
                {
                    _log.Info($"Meshnet failed to {filterText} device: {result}");
                    throw new MeshnetException($"Meshnet failed to {filterText} device");
                }
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                throw new MeshnetException($"Meshnet failed to {filterText} device", e);
            }
        }

        public Task<string> HostInfo()
        {
            try
            {
                var infoPointer = _meshnet.GetDeviceInfo();
                // The copy is made before the pointer is freed, because the string is read from
                // native memory.
                var infoString = PtrToStringUtf8(infoPointer);
                Marshal.FreeHGlobal(infoPointer);

                return Task.FromResult(infoString);
            }
            catch (Exception e)
            {
                throw new MeshnetException("Meshnet failed to get host info", e);
            }
        }

        public MeshnetState GetMeshnetState()
        {
            return _meshnetState;
        }

        public event EventHandler<string[]> EndpointChanged;

        private void EndpointChangedHandler(object sender, string[] endpoint)
        {
            // Forwards the original sender, which is the callbacks object, not this connector.
            EndpointChanged?.Invoke(sender, endpoint);
        }

        private static string PtrToStringBase64(IntPtr ptr)
        {
            var byteArray = new byte[SizeOfPrivateKey];
            // Reads exactly 32 bytes with no terminator check, so the pointer must reference at
            // least that much memory.
            Marshal.Copy(ptr, byteArray, 0, SizeOfPrivateKey);

            return Convert.ToBase64String(byteArray);
        }

        private static string PtrToStringUtf8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
                return string.Empty;

            var length = 0;

            // Scans to the first zero byte. For example, the bytes 'a', 'b', 0 give length 2 and
            // the string "ab"; a pointer to a lone zero byte gives an empty string.
            while (Marshal.ReadByte(ptr, length) != 0)
                length++;

            if (length == 0)
                return string.Empty;

            var buffer = new byte[length];
            Marshal.Copy(ptr, buffer, 0, length);

            return Encoding.UTF8.GetString(buffer);
        }
    }
}
