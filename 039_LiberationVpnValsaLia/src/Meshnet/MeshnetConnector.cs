/*
 * Adapts Meshnet's raw native calls to the async IMeshnetConnector contract, turning negative
 * return codes and any thrown error into MeshnetException. It tracks its own mesh state: enable
 * moves it from Off through SwitchingOn to On, and disable moves it through SwitchingOff to Off,
 * reverting on failure. The callback object built in the constructor supplies the function
 * pointers passed at enable. That object also forwards endpoint changes to this class's
 * EndpointChanged event. The key and host-info helpers copy bytes out of native memory before it
 * is freed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Liberation.Vpn.Meshnet;
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.ValsaLia.Logging;
using Liberation.Vpn.ValsaLia.Management;
using Liberation.Vpn.ValsaLia.Meshnet.Exceptions;
using Liberation.Vpn.ValsaLia.Meshnet.Interfaces;
using Liberation.Vpn.Utilities;

namespace Liberation.Vpn.ValsaLia.Meshnet;

internal class MeshnetConnector : IMeshnetConnector
{
    /// <summary>
    /// Keys are 32 raw bytes. This value sizes the private-key allocation and the number of bytes
    /// read back from each key pointer.
    /// </summary>
    private const int SizeOfPrivateKey = 32;
    
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();
    private readonly AsyncLock _lock;
    private readonly Meshnet _meshnet;
    private readonly ValsaLiaCallbacks _valsaLiaCallbacks;
    /// <summary>
    /// Starts Off, and only EnableMeshnet and DisableMeshnet change it. The manager reads it to
    /// refuse peer and setup operations unless it is On.
    /// </summary>
    private MeshnetState _meshnetState = MeshnetState.Off;

    public event IMeshnetManager.EndpointChangedAsyncDelegate? EndpointChanged;
    
    public FixedQueue<string> MessagesQueue => _valsaLiaCallbacks.MessagesQueue;

    public MeshnetConnector(string adapterName, ValsaLiaBase valsaLiaBase)
    {
        _lock = new AsyncLock();
        _meshnet = new Meshnet(adapterName, valsaLiaBase);
        _valsaLiaCallbacks = new ValsaLiaCallbacks();
        // EnableMeshnet later turns this object's delegates into native function pointers. Holding
        // the object in a field keeps it reachable for as long as the connector lives.
        _valsaLiaCallbacks.EndpointChanged += EndpointChangedHandler;
        GC.KeepAlive(_valsaLiaCallbacks);
    }

    /// <summary>
    /// The work runs on a thread-pool task, so errors thrown inside it surface only when the
    /// returned task is awaited. The catch below sees only failures in starting the task. Index 0
    /// holds the private key and index 1 the public key, both in Base64.
    /// </summary>
    public Task<List<string>> GenerateKeys()
    {
        var result = new List<string>();
        try
        {
            return Task.Run(() =>
            {
                var rentedPointer = Marshal.AllocHGlobal(SizeOfPrivateKey);

                var response = _meshnet.MeshnetGeneratePrivateKey(rentedPointer);
                // On failure the buffer is freed before throwing, since nothing else holds it.
                if (response < 0)
                {
                    Marshal.FreeHGlobal(rentedPointer);
                    _log.Info($"Meshnet private key failed generation response: {response}");
                    throw new MeshnetException("Meshnet failed to generate private key", new Exception($"Return code: {response}"));
                }

                // The public key is derived from the private key bytes that were just written into
                // the same buffer.
                var publicKey = _meshnet.MeshnetGeneratePublicKey(rentedPointer);
                
                result.Add(PtrToStringBase64(rentedPointer));
                result.Add(PtrToStringBase64(publicKey));
                
                Marshal.FreeHGlobal(rentedPointer);
                Marshal.FreeHGlobal(publicKey);

                return result;
            });
        }
        catch (Exception e)
        {
            throw new MeshnetException("Meshnet failed to generate keys", e);
        }
    }

    /// <summary>
    /// The async lock serialises concurrent enable calls. Because the state check runs inside the
    /// lock, any call made while the state is not Off returns without effect. A false result throws
    /// inside the try block, so the caller receives a MeshnetException wrapping another
    /// MeshnetException, and the state is left Off either way.
    /// </summary>
    public async Task EnableMeshnet()
    {
        try
        {
            using (await _lock.LockAsync())
            {
                if (_meshnetState is not MeshnetState.Off)
                {
                    _log.Info($"Not turning on Meshnet, because the state is {_meshnetState}.");
                    return;
                }

                _meshnetState = MeshnetState.SwitchingOn;

                var meshnetEnableResult = _meshnet.MeshnetEnable(
                    Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.StateChangedEventCallback),
                    Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.LoggerCallback),
                    Marshal.GetFunctionPointerForDelegate(_valsaLiaCallbacks.EndpointCallback));

                if (meshnetEnableResult)
                {
                    _meshnetState = MeshnetState.On;
                    return;
                }

                _meshnetState = MeshnetState.Off;
                throw new MeshnetException($"Meshnet failed on enable", new Exception("Meshnet enable returned false"));
            }
        }
        catch (Exception exception)
        {
            _meshnetState = MeshnetState.Off;
            throw new MeshnetException("Meshnet failed on enable", exception);
        }
    }

    /// <summary>
    /// Runs synchronously and takes no lock. The native disable code is not inspected here, so only
    /// an exception changes the outcome. An already-disabled adapter leaves the state Off, while
    /// any other error puts it back to On.
    /// </summary>
    public Task DisableMeshnet()
    {
        try
        {
            _meshnetState = MeshnetState.SwitchingOff;
            _meshnet.MeshnetDisable();
            _meshnetState = MeshnetState.Off;
            return Task.CompletedTask;
        }
        catch (MeshnetAlreadyDisabledException exception)
        {
            _meshnetState = MeshnetState.Off;
            throw new MeshnetAlreadyDisabledException("Meshnet already disabled.", exception);
        }
        catch (Exception exception)
        {
            _meshnetState = MeshnetState.On;
            throw new MeshnetException($"Meshnet failed on disable", exception);
        }
    }

    public Task MeshnetSetup(string privateKey, string meshnetConfiguration)
    {
        try
        {
            return Task.Run(() =>
            {
                var response = _meshnet.MeshnetSetup(privateKey, meshnetConfiguration);
                // Any code of 0 or above passes, and -2 is accepted as well; every other negative
                // code throws.
                if (response < 0 && response != -2)
                {
                    _log.Info($"Failed to setup meshnet code: {response}");
                    throw new MeshnetException($"Meshnet failed with setup. Return code: {response}", new Exception($"Return code: {response}"));
                }

                _log.Info("Meshnet setup success");

                return Task.CompletedTask;
            });
        }
        catch (Exception exception)
        {
            throw new MeshnetException($"Meshnet failed with setup", exception);
        }
    }

    /// <summary>
    /// Runs on the caller's thread and returns an already completed task. The MeshnetException
    /// thrown for a negative code is caught below and wrapped a second time.
    /// </summary>
    public Task MeshnetRemovePeer(string publicKey)
    {
        try
        {
            var response = _meshnet.RemovePeer(publicKey);
            if (response < 0)
            {
                _log.Info($"Meshnet failed to delete device: {response}");
                throw new MeshnetException($"Meshnet failed to delete device", new Exception($"Return code: {response}"));
            }
            
            return Task.CompletedTask;            
        }
        catch (Exception exception)
        {
            throw new MeshnetException("Meshnet failed to delete device", exception);
        }
    }

    public Task MeshnetPeerFilter(string publicKey, bool block)
    {
        // This word appears only in log and exception messages.
        var meshnetAction = block == true ? "block" : "unblock";
        
        try
        {
            var response = _meshnet.PeerFilter(publicKey, block);
            if (response < 0)
            {
                _log.Info($"Meshnet failed to {meshnetAction} device: {response}");
                throw new MeshnetException($"Meshnet failed to {meshnetAction} device", new Exception($"Return code: {response}"));
            }
            
            return Task.CompletedTask;   
        }
        catch (Exception exception)
        {
            throw new MeshnetException($"Meshnet failed to {meshnetAction} device", exception);
        }        
    }

    public Task<string> HostInfo()
    {
        try
        {
            // The native buffer is freed right after its bytes are copied into a managed string.
            var responseDevicePointer = _meshnet.GetDeviceInfo();
            var responseDeviceBase64 = PtrToStringUtf8(responseDevicePointer);
            Marshal.FreeHGlobal(responseDevicePointer);

            return Task.FromResult(responseDeviceBase64);
        }
        catch (Exception exception)
        {
            throw new MeshnetException($"Meshnet failed to get host info", exception);
        }
    }

    public MeshnetState GetMeshnetState() => _meshnetState;
    
    /// <summary>
    /// Copies the event to a local so the null check and the call see the same value. Invoking a
    /// multicast delegate returns only the last handler's task, so only that handler is awaited.
    /// </summary>
    private async Task EndpointChangedHandler(object sender, string[] endpoint)
    {
        var handler = EndpointChanged;
        if (handler != null)
        {
            await handler(sender, endpoint);
        }
    }

    /// <summary>
    /// Always reads exactly 32 bytes, so the pointer must hold at least that many. For example, 32
    /// bytes encode to 44 Base64 characters ending in one '='.
    /// </summary>
    private static string PtrToStringBase64(IntPtr ptr)
    {
        var privateKey = new byte[SizeOfPrivateKey];
        Marshal.Copy(ptr, privateKey, 0, SizeOfPrivateKey); 
        return Convert.ToBase64String(privateKey);
    }
    
    /// <summary>
    /// Scans byte by byte for the terminating zero to find the length. For the bytes 'h', 'i', 0
    /// the loop stops at 2, and two bytes are decoded. A null pointer or a leading zero byte yields
    /// an empty string.
    /// </summary>
    private static string PtrToStringUtf8(nint ptr)
    {
        if (ptr == IntPtr.Zero)
        {
            return string.Empty;
        }

        var length = 0;
        while (Marshal.ReadByte(ptr, length) != 0)
        {
            length++;
        }

        if (length == 0)
        {
            return string.Empty;
        }

        var buffer = new byte[length];
        Marshal.Copy(ptr, buffer, 0, length);
        return Encoding.UTF8.GetString(buffer);
    }
}
