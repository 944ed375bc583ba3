/*
 * Puts the machine back into a reset state with one call. Reset first sets the DNS cache service
 * back to enabled through the registry facade. It then runs the threat protection and meshnet
 * resets, removes a stored renew token from the credential manager and finally runs the app reset.
 * The constructor only stores the collaborators and the names and paths that Reset passes on, so
 * each string must match what the receiving reset expects.
 */
using Liberation.CredentialManager.Credential;
using Liberation.Diagnostics;
using LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

namespace LorbeRel.DiagnosticsTool.Logic.Diagnostics;

public class BridaLiaReset
{
    private readonly AppReset _appReset;
    private readonly ThreatProtectionReset _threatProtectionReset;
    private readonly MeshnetReset _meshnetReset;
    private readonly string _openVpnExeName;
    private readonly string _appExeLocation;
    private readonly string _appName;
    private readonly string _serviceName;
    private readonly string _serviceExeLocation;
    private readonly string _threatProtectionServiceName;
    private readonly string _packetDivertName;
    private readonly IRegistryFacade _windowsRegistryFacade;
    private readonly ICredentialManager _credentialManager;

    public BridaLiaReset(
        AppReset appReset,
        ThreatProtectionReset threatProtectionReset,
        MeshnetReset meshnetReset,
        IRegistryFacade windowsRegistryFacade,
        ICredentialManager credentialManager,
        string openVpnExeName,
        string appExeLocation,
        string appName, 
        string serviceName,
        string serviceExeLocation,
        string threatProtectionServiceName,
        string packetDivertName
    )
    {
        _appReset = appReset;
        _threatProtectionReset = threatProtectionReset;
        _openVpnExeName = openVpnExeName;
        _appExeLocation = appExeLocation;
        _appName = appName;
        _serviceName = serviceName;
        _serviceExeLocation = serviceExeLocation;
        _threatProtectionServiceName = threatProtectionServiceName;
        _packetDivertName = packetDivertName;
        _windowsRegistryFacade = windowsRegistryFacade;
        _credentialManager = credentialManager;
        _meshnetReset = meshnetReset;
    }

    /// <summary>
    /// The steps run in a fixed order with no catch, so an exception from any step stops the ones
    /// after it. With WindowsRegistryFacade behind the interface, a failed registry write is only
    /// logged and the later steps still run.
    /// </summary>
    public void Reset()
    {
        _windowsRegistryFacade.EnableDnsCacheService();
        _threatProtectionReset.Execute(_serviceExeLocation, _threatProtectionServiceName);
        _meshnetReset.Execute();
        _credentialManager.Delete("LorbeRel/RenewToken");
        _appReset.Execute(_openVpnExeName, _appExeLocation, _appName, _serviceName, _packetDivertName);
    }
}
