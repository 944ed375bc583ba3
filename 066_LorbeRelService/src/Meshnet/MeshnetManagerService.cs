/*
 * Drives the Meshnet feature: it turns the mesh on and off through the connection manager, hands
 * it the decrypted map, and keeps firewall rules and NAT routing in step with each peer's
 * permissions. Setup and ReapplyPeersPermissions both end in ApplyFirewallRules, which acts only
 * once SetDalroFenListenerProcess has stored a listener file name. Peer status events from the
 * connection manager are forwarded to MeshnetPeerStatusChanged and cached per hostname under an
 * async lock. Setup uses that cache to prune departed peers and re-announce connected ones. Nearly
 * every public method catches its own exceptions, logs and reports them, and answers a failure
 * value instead of throwing.
 */
using Liberation.Vpn.Meshnet;
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.VPN;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;
using LorbeRel.Service.Meshnet.Extensions;
using LorbeRel.Shared;
using Liberation.Network.Firewall;
using Liberation.Network;
using Liberation.OS.Crypto;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Vpn;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using MeshnetReturnStatus = LorbeRel.Core.Meshnet.MeshnetReturnStatus;
using MeshnetState = LorbeRel.Core.Models.Meshnet.MeshnetState;
using VpnState = Liberation.Vpn.VPN.VpnState;

namespace LorbeRel.Service.Meshnet
{

    public class MeshnetManagerService : IMeshnetManagerService
    {
        private readonly IMeshnetConnectionManager _meshnetConnectionManager;
        private readonly IMeshnetMachineUuidProvider _machineUuidProvider;
        private readonly IDerpServersRepository _derpServersRepository;
        private readonly IRandomEncryptionSession _randomEncryptionSession;
        private readonly ILogger _logger;
        private readonly ICrashReporting _crashReporting;
        private readonly IDraviRelRoutingManager _draviRelRoutingManager;
        private readonly ISharedFeatureConfig _featureConfig;
        private readonly IMeshnetKeyProvider _keyProvider;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly IFirewallManagement _firewallManagement;
        /// <summary>
        /// Starts as a no-op delegate, so raising it needs no listener; PeerStatusChanged and
        /// RefreshPeerStatusChangedFromCache both raise it.
        /// </summary>
        public Action<MeshnetPeerStatusArgs> MeshnetPeerStatusChanged { get; set; } = _ => { };
        /// <summary>
        /// Serialises every read and write of _vpnCachedState, because peer events arrive from the
        /// connection manager while Setup and DisableMeshnet touch the same dictionary.
        /// </summary>
        private readonly LorbeRel.Core.Concurrency.AsyncLock _asyncLock = new();
        /// <summary>
        /// Last known state of each peer, keyed by hostname; a later event for the same hostname
        /// overwrites the earlier one. Setup drops hostnames no longer in the map, and
        /// DisableMeshnet empties it.
        /// </summary>
        private readonly Dictionary<string, VpnState> _vpnCachedState = new();
        /// <summary>
        /// Stays null until SetDalroFenListenerProcess runs; while it is null or blank,
        /// ApplyFirewallRules and AllowDalroFenListenerPermissions only log an error and apply
        /// nothing.
        /// </summary>
        private string _dalroFenListenerProcessFileName;
        /// <summary>
        /// Lazy generates the 32 random bytes on the first read of Value and then keeps them for
        /// the life of this instance; in its default mode only one thread runs the factory.
        /// </summary>
        private readonly Lazy<byte[]> _machineSecretKey = new(() => System.Security.Cryptography.RandomNumberGenerator.GetBytes(32));
        /// <summary>
        /// Own Meshnet address, set by EnableMeshnet and Setup; ReapplyPeersPermissions adds it to
        /// the incoming allow list whenever it is not blank.
        /// </summary>
        public string MeshnetDeviceIP { get; private set; } = string.Empty;

        public MeshnetManagerService(
            IMeshnetConnectionManager meshnetConnectionManager,
            ICrashReporting crashReporting,
            IMeshnetMachineUuidProvider machineUuidProvider,
            IDraviRelRoutingManager draviRelRoutingManager,
            ISharedFeatureConfig featureConfig,
            IMeshnetKeyProvider keyProvider,
            IDerpServersRepository derpServersRepository,
            IRandomEncryptionSession randomEncryptionSession,
            IVpnConnectionManager vpnConnectionManager,
            IFirewallManagement firewallManagement,
            ILogger<MeshnetManagerService> logger)
        {
            _meshnetConnectionManager = meshnetConnectionManager;
            _crashReporting = crashReporting;

            // Subscribing here routes connection manager errors to crash reporting, and peer
            // status changes into the cache and the public callback, for the life of the service.
            _meshnetConnectionManager.ErrorOccurred += ErrorOccurred;
            _meshnetConnectionManager.PeerStatusChanged += PeerStatusChanged;

            _machineUuidProvider = machineUuidProvider;

            _draviRelRoutingManager = draviRelRoutingManager;
            _featureConfig = featureConfig;

            _keyProvider = keyProvider;

            _derpServersRepository = derpServersRepository;
            _randomEncryptionSession = randomEncryptionSession;
            _vpnConnectionManager = vpnConnectionManager;
            _firewallManagement = firewallManagement;

            _logger = logger;
        }

        public async Task<string> GetPublicKey(int activeUserId)
        {
            try
            {
                // Any exception from the key provider is reported, and an empty string then stands
                // for failure, so callers must test for it.
                return await _keyProvider.GetPublicKey(activeUserId);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to get Meshnet keys.");
                // The report carries the network interfaces status from ReportingCommands
                // alongside the exception.
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.Error, $"Failed to get Meshnet keys: {exception.Message}", exception)
                {
                    { "NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus() }
                });
                return string.Empty;
            }
        }

        public async Task<byte[]> GetPrivateKey(int activeUserId)
        {
            try
            {
                var privateKey = await _keyProvider.GetPrivateKey(activeUserId);
                // The user id in lowercase hex with no prefix is the key given to the XOR
                // encryptor; user 255 gives "ff" and user 4096 gives "1000". Reversing it needs
                // the same id.
                string activeUserIdHex = activeUserId.ToString("x");
                return StringXorEncryptor.Encrypt(privateKey, activeUserIdHex);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to get Meshnet keys.");
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.Error, $"Failed to get Meshnet keys: {exception.Message}", exception)
                {
                    { "NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus() }
                });
                // An empty array marks failure, as the empty string does in GetPublicKey.
                return Array.Empty<byte>();
            }
        }

        public async Task<MeshnetReturnStatus> EnableMeshnet(int activeUserId, string meshnetDeviceIP, bool needToDelayStartup, string currentWindowsUsers)
        {
            _logger.LogInformation("Enable meshnet requested (delay startup: {needToDelayStartup}, Windows users: {currentWindowsUsers})", needToDelayStartup, currentWindowsUsers);
            // Stored before anything else, so the address stays set even when enabling fails
            // below.
            MeshnetDeviceIP = meshnetDeviceIP;
            // Read outside the try, so an exception from the key provider reaches the caller
            // rather than being reported and turned into Failure.
            string privateKey = await _keyProvider.GetPrivateKey(activeUserId);

            try
            {
                _logger.LogInformation("Enabling meshnet");
                // MeshnetMapper translates the connection manager's own status, and any value
                // other than Success is passed straight back.
                var meshnetReturnStatus = MeshnetMapper.Map(await _meshnetConnectionManager.Enable(privateKey));
                if (meshnetReturnStatus != MeshnetReturnStatus.Success)
                {
                    return meshnetReturnStatus;
                }
                
                return MeshnetReturnStatus.Success;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to enable Meshnet.");
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.Error, $"Failed to enable Meshnet: {exception.Message}", exception)
                {
                    { "NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus() }
                });
                return MeshnetReturnStatus.Failure;
            }
        }

        public async Task<MeshnetReturnStatus> StartNat()
        {
            try
            {
                _logger.LogInformation("Beginning of NAT startup");
                // NAT is started only when the feature config enables it; with the flag off the
                // method still answers Success.
                var isNatEnabled = await _featureConfig.IsNatEnabled();
                if (isNatEnabled)
                {
                    _logger.LogInformation("Starting NAT");
                    await _draviRelRoutingManager.StartNat();
                    _logger.LogInformation("NAT startup finished");
                }

                return MeshnetReturnStatus.Success;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to start NAT library");
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.Error, $"Failed to start NAT library: {exception.Message}", exception));
                return MeshnetReturnStatus.Failure;
            }
        }

        public async Task<MeshnetReturnStatus> DisableMeshnet()
        {
            try
            {
                // GetMeshnetState answers Off when its own query fails, so a failed query also
                // ends here with Success and nothing is torn down.
                var meshnetState = await GetMeshnetState();
                if (meshnetState == MeshnetState.Off)
                {
                    return MeshnetReturnStatus.Success;
                }

                // Counts as an exit node connection only when a connection value exists, the VPN
                // is Connected and that connection is marked as an exit node; the flag is passed
                // to Disable.
                var isExitNodeConnectionActive = _vpnConnectionManager.VpnStatus.HasConnectionValue &&
                                        _vpnConnectionManager.VpnStatus.State == VpnState.Connected &&
                                        _vpnConnectionManager.VpnStatus.Connection.ExitNodeConnection;

                _logger.LogInformation("Disabling meshnet (is exit node connected: {isExitNodeConnectionActive})", isExitNodeConnectionActive);

                // The result is kept but not checked: the cache, firewall rules and NAT below are
                // cleared whatever Disable answered, and that answer is what the method returns.
                var turnOffResult = MeshnetMapper.Map(await _meshnetConnectionManager.Disable(isExitNodeConnectionActive));
                using (await _asyncLock.LockAsync())
                {
                    // Cleared under the lock so the clear does not interleave with an
                    // UpdatePeerState write. Stale Connected entries left here would otherwise be
                    // re-announced by the next Setup.
                    _vpnCachedState.Clear();
                }

                _logger.LogInformation("Disabling firewall rules");
                await DisableAppliedRules();

                _logger.LogInformation("Stopping NAT");
                // Called even when NAT was never started because the feature flag was off.
                _draviRelRoutingManager.StopNat();
                _logger.LogInformation("Stopped NAT");

                return turnOffResult;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to disable Meshnet.");
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.Error, $"Failed to disable Meshnet: {exception.Message}", exception)
                {
                    { "NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus() }
                });
                return MeshnetReturnStatus.Failure;
            }
        }

        public async Task<MeshnetReturnStatus> Setup(MeshnetMap mapSettings, string[] dnsAddresses)
        {
            try
            {
                // Only the first address of the map is taken; an empty list leaves the address
                // blank, which keeps it out of the firewall allow lists.
                MeshnetDeviceIP = mapSettings.Addresses.FirstOrDefault() ?? "";

                // The map payload arrives XOR-encrypted with the session's generated key and is
                // decrypted before the connection manager receives it.
                var decryptedResponse = StringXorEncryptor.Decrypt(mapSettings.JsonResponse.Data, _randomEncryptionSession.GeneratedKey);
                _logger.LogDebug("Meshnet setup called with:\n {jsonResponse}", decryptedResponse);

                // Derp server addresses are stored in the repository before the connection
                // manager's Setup runs.
                var derpServers = DerpServersToIpArray(mapSettings);
                _derpServersRepository.SetDerpServers(derpServers);

                var dnsHosts = mapSettings.GetAllDnsHosts();

                // The connection manager receives the decrypted JSON, the own address and the DNS
                // hosts gathered from the map.
                var setupStatus = await _meshnetConnectionManager.Setup(decryptedResponse, MeshnetDeviceIP, dnsHosts);

                _logger.LogInformation("Updating firewall rules");
                // Peers with AllowIncomingConnections, plus the own address, form the remote
                // access list, and peers with AllowPeerSendFiles form the file list. A peer
                // address that fails to parse throws here, and the call ends as Failure even
                // though the connection manager setup above has already run.
                await ApplyFirewallRules(PeersAllowingIncomingConnections(MeshnetDeviceIP, mapSettings.Peers), PeersAllowingReceivingFiles(mapSettings.Peers));
                // Runs after the new map is known, so the cache can drop peers that are absent
                // from it and re-raise Connected peers for listeners.
                await RefreshPeerStatusChangedFromCache(mapSettings.Peers);

                _logger.LogInformation("Meshnet setup in service finished");
                // Firewall failures inside ApplyFirewallRules are only reported, so the returned
                // status reflects the connection manager setup alone.
                return MeshnetMapper.Map(setupStatus);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to setup Meshnet.");
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.Error, $"Failed to setup Meshnet: {exception.Message}.", exception)
                {
                    { "dnsAddresses", JoinedListOfItems(dnsAddresses) },
                    { "NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus() }
                });
                return MeshnetReturnStatus.Failure;
            }
        }

        public async Task<MeshnetReturnStatus> ReapplyPeersPermissions(string[] allowIncomingConnections, string[] allowReceivingFiles)
        {
            try
            {
                _logger.LogInformation("Updating firewall rules");

                // Select is lazy: the strings are parsed only when ToArray runs below, still
                // inside the try, so a malformed address ends as Failure with both lists in the
                // report.
                var allowIncomingConnectionsWithOwn = allowIncomingConnections.Select(IPAddress.Parse);
                // The own address is appended so the device keeps its own incoming access; when it
                // is blank, no entry is added.
                if (!string.IsNullOrWhiteSpace(MeshnetDeviceIP))
                {
                    allowIncomingConnectionsWithOwn = allowIncomingConnectionsWithOwn.Append(IPAddress.Parse(MeshnetDeviceIP));
                }

                var allowReceivingFilesAddresses = allowReceivingFiles.Select(IPAddress.Parse);
                // ApplyFirewallRules never throws for firewall errors and skips everything when no
                // listener file is set, so Success here does not prove that the rules were
                // written.
                await ApplyFirewallRules(allowIncomingConnectionsWithOwn.ToArray(),
                    allowReceivingFilesAddresses.ToArray());
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to reapply peers permissions.");

                var meshnetException = new MeshnetException(MeshnetExceptionType.Error, $"Failed to reapply peers permissions: {exception.Message}.", exception)
                {
                    { "Whitelist", JoinedListOfItems(allowIncomingConnections) },
                    { "DalroFen", JoinedListOfItems(allowReceivingFiles) },
                    { "NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus() }
                };
                await _crashReporting.SendException(meshnetException);
                return MeshnetReturnStatus.Failure;
            }

            return MeshnetReturnStatus.Success;
        }

        public async Task<MeshnetReturnStatus> ReapplyRoutingPermissions(string[] whiteListStr, string[] localNetworkAccessListStr)
        {
            try
            {
                _logger.LogInformation("Updating routing peers");

                // Both lists are parsed in full before AddClients, so one bad entry means no
                // routing clients are changed. Unlike the peer permissions, the own address is not
                // added here.
                var whiteList = whiteListStr.Select(IPAddress.Parse).ToArray();
                _logger.LogInformation("Whitelisted peers with allow traffic routing permission {ips}",
                    IpsStringBuilder(whiteList));

                var localNetworkAccessList = localNetworkAccessListStr.Select(IPAddress.Parse).ToArray();
                _logger.LogInformation("Whitelisted peers with allowed local network permission {ips}",
                    IpsStringBuilder(localNetworkAccessList));

                // Passes the traffic routing list and the local network list together to the
                // routing manager.
                _draviRelRoutingManager.AddClients(whiteList, localNetworkAccessList);

                return MeshnetReturnStatus.Success;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to reapply routing permissions.");

                var meshnetException = new MeshnetException(MeshnetExceptionType.Error, $"Failed to reapply routing permissions: {exception.Message}.", exception)
                {
                    { "Whitelist", JoinedListOfItems(whiteListStr) },
                    { "localNetworkAccessListStr", JoinedListOfItems(localNetworkAccessListStr) },
                    { "NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus() }
                };
                await _crashReporting.SendException(meshnetException);
                return MeshnetReturnStatus.Failure;
            }
        }
        public Task SetDalroFenListenerProcess(string dalroFenListenerProcessFileName)
        {
            // Stored here as well as passed on, because the firewall methods in this class check
            // this field before doing anything.
            _dalroFenListenerProcessFileName = dalroFenListenerProcessFileName;
            _firewallManagement.SetDalroFenListenerProcess(_dalroFenListenerProcessFileName);
            return Task.CompletedTask;
        }

        public async Task<MeshnetReturnStatus> AllowDalroFenListenerPermissions()
        {
            // This check sits before the try, so the finally cleanup below does not run when no
            // listener is set.
            if (string.IsNullOrWhiteSpace(_dalroFenListenerProcessFileName))
            {
                _logger.LogError("DalroFen Listener process not set");
                return MeshnetReturnStatus.Failure;
            }

            try
            {
                var firewallExceptions = new List<Exception>();
                _logger.LogInformation("Adding DalroFen listener firewall rule");
                // The firewall call collects errors into the list instead of throwing them, and a
                // non-empty list counts as failure.
                _firewallManagement.AllowDalroFenListener("LorbeRel DalroFen Listener", "LorbeRel", firewallExceptions);
                if (!firewallExceptions.IsEmpty())
                {
                    await FirewallExceptionsReporter.Report(_logger, _crashReporting, "Failed to apply DalroFen listener rule", firewallExceptions);
                    return MeshnetReturnStatus.Failure;
                }
                _logger.LogInformation("Firewall listener rule for DalroFen applied.");
            }
            catch (Exception ex)
            {
                _logger.LogError("Failed to apply DalroFen listener rule due to unexpected exception", ex);
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.DalroFenListenerError, "Failed to apply DalroFen listener rule", ex));
                return MeshnetReturnStatus.Failure;
            }
            finally
            {
                // Runs on every path past the name check, failures included, after the return
                // value is settled. Blocking rules for the listener are therefore looked for even
                // when the allow rule failed.
                await CleanupBlockingLorbeRelFirewallRules(_dalroFenListenerProcessFileName);
            }

            return MeshnetReturnStatus.Success;
        }

        public async Task<MeshnetState> GetMeshnetState()
        {
            try
            {
                // Maps the connection manager's state; on failure Off is assumed, which
                // DisableMeshnet then treats as nothing to disable.
                return MeshnetMapper.Map(await _meshnetConnectionManager.GetMeshnetState());
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to get Meshnet state.");
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.Error, $"Failed to get Meshnet state: {exception.Message}", exception));
                return MeshnetState.Off;
            }
        }

        public async Task<string> GetMachineUUID(MeshnetMachineUuidVersion version)
        {
            try
            {
                return await _machineUuidProvider.GetMachineUuid(version);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to get Meshnet machine UUID.");
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.Error, $"Failed to get Meshnet machine UUID: {exception.Message}", exception));
                return string.Empty;
            }
        }

        public async Task SaveMachineUuid(MeshnetMachineUuidVersion version)
        {
            try
            {
                // A synchronous call; the method awaits only when it reports a failure.
                _machineUuidProvider.SaveMachineUuid(version);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to save Meshnet machine UUID.");
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.Error, $"Failed to save Meshnet machine UUID: {exception.Message}", exception));
            }
        }

        public async Task<string> GetSavedUniqueMachineIdentifier()
        {
            try
            {
                // An empty string marks failure, as in GetMachineUUID.
                return await _machineUuidProvider.GetSavedUniqueMachineIdentifier();
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to read the saved Meshnet machine UUID.");
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.Error, $"Failed to read the saved Meshnet machine UUID: {exception.Message}", exception));
                return string.Empty;
            }
        }

        /// <summary>
        /// The key signing this machine's deep links: random, made once per service run.
        /// </summary>
        public Task<byte[]> GetMachineSecretKey() => Task.FromResult(_machineSecretKey.Value);

        /// <summary>
        /// There is no catch here, so a failure of the key provider reaches the caller unreported.
        /// </summary>
        public Task<bool> ValidKeysExists(int userId) => _keyProvider.ValidKeysExists(userId);

        /// <summary>
        /// Makes and stores a new key pair for the user; answers its public key, or empty on failure.
        /// </summary>
        public async Task<string> GenerateKeys(int userId)
        {
            try
            {
                // Only the public half of the new pair is returned.
                return (await _keyProvider.GenerateKeys(userId)).PublicKey;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to generate Meshnet keys.");
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.Error, $"Failed to generate Meshnet keys: {exception.Message}", exception));
                return string.Empty;
            }
        }

        /// <summary>
        /// WindowsLoggedInUsers.Get is synchronous, and Task.Run moves it onto the thread pool.
        /// </summary>
        public Task<string[]> GetWindowsLoggedInUsers() => Task.Run(WindowsLoggedInUsers.Get);

        public async Task CleanupKeys()
        {
            // There is no try: if deleting the UUID throws, the keys are not deleted and the
            // exception reaches the caller.
            _machineUuidProvider.DeleteUuid();

            _keyProvider.DeleteKeys();

            await Task.CompletedTask;
        }

        private static string JoinedListOfItems<T>(IEnumerable<T> items)
        {
            // Null gives "null", an empty sequence gives "[]", and three items give "[a,b,c]" with
            // no spaces.
            return items == null ? "null" : "[" + string.Join(",", items.Select(it => it.ToString())) + "]";
        }

        private async Task ApplyFirewallRules(IPAddress[] allowIncomingConnections, IPAddress[] allowReceivingFiles)
        {
            // Without a listener file name neither rule set is applied, and callers are not told,
            // because the method just returns.
            if (string.IsNullOrWhiteSpace(_dalroFenListenerProcessFileName))
            {
                _logger.LogError("DalroFen Listener process not set");
                return;
            }

            // Collects the errors that the firewall layer reports without throwing.
            var firewallExceptions = new List<Exception>();

            try
            {
                // The remote access rules receive the incoming connections list.
                _firewallManagement.AllowMeshnetRemoteAccess("LorbeRel Meshnet Protection",
                                                             "LorbeRel Meshnet Peers",
                                                             "LorbeRel",
                                                             allowIncomingConnections,
                                                             firewallExceptions
                                                             );
            }
            catch (Exception ex)
            {
                _logger.LogError("Failed to apply remote access rules due to unexpected exception", ex);
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.FirewallError, "Failed to apply remote access rules", ex));
            }

            // Reached even after an unexpected exception, so any errors collected before it are
            // still reported.
            if (firewallExceptions.IsEmpty())
            {
                _logger.LogInformation("Firewall rules for Meshnet applied.");
            }
            else
            {
                await FirewallExceptionsReporter.Report(_logger, _crashReporting, "Failed to apply remote access rules", firewallExceptions);
            }

            // A fresh list keeps errors from the remote access step out of the DalroFen report.
            // The DalroFen step runs whether or not the first step failed.
            firewallExceptions = new List<Exception>();

            try
            {
                // The second rule set uses the file receiving list.
                _firewallManagement.AllowMeshnetDalroFen("LorbeRel Meshnet Protection",
                                                         "LorbeRel DalroFen Peers",
                                                         "LorbeRel",
                                                         allowReceivingFiles,
                                                         firewallExceptions
                                                         );
            }
            catch (Exception ex)
            {
                _logger.LogError("Failed to apply melranex drop rules due to unexpected exception", ex);
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.FirewallError, "Failed to apply melranex drop rules", ex));
            }

            if (firewallExceptions.IsEmpty())
            {
                _logger.LogInformation("Firewall rules for DalroFen applied.");
            }
            else
            {
                await FirewallExceptionsReporter.Report(_logger, _crashReporting, "Failed to apply melranex drop rules", firewallExceptions);
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Removes all Meshnet and DalroFen rules in one call; like ApplyFirewallRules, it reports
        /// errors and never throws them.
        /// </summary>
        public async Task DisableAppliedRules()
        {
            var firewallExceptions = new List<Exception>();

            try
            {
                _firewallManagement.RemoveAllMeshnetAndDalroFenRules(firewallExceptions);
            }
            catch (Exception ex)
            {
                _logger.LogError("Failed to remove Meshnet and DalroFen firewall rules due to unexpected exception", ex);
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.Exception, "Failed to remove Meshnet and DalroFen firewall rules", ex));
            }

            if (!firewallExceptions.IsEmpty())
            {
                await FirewallExceptionsReporter.Report(_logger, _crashReporting, "Failed to remove Meshnet and DalroFen firewall rules", firewallExceptions);
            }

            await Task.CompletedTask;
        }

        internal static IPAddress[] PeersAllowingIncomingConnections(string ownMeshnetIpAddr, MeshnetMapPeer[] peers)
        {
            // SelectMany flattens the addresses of each allowed peer, so a peer with two addresses
            // adds two entries; duplicates are kept.
            var allowIncomingConnectionsIps = peers
               .Where(peer => peer.AllowIncomingConnections)
               .SelectMany(peer => peer.Addresses, (_, peerAddress) => IPAddress.Parse(peerAddress));

            // The own address is appended last, and only when it is not blank.
            if (!string.IsNullOrWhiteSpace(ownMeshnetIpAddr))
            {
                allowIncomingConnectionsIps = allowIncomingConnectionsIps.Append(IPAddress.Parse(ownMeshnetIpAddr));
            }

            // ToArray forces the parsing, so a malformed address throws FormatException here, to
            // the caller.
            return allowIncomingConnectionsIps.ToArray();
        }

        internal static IPAddress[] PeersAllowingReceivingFiles(MeshnetMapPeer[] peers)
        {
            // Flattens addresses the same way, filtered on AllowPeerSendFiles, and without the own
            // address.
            return peers
             .Where(device => device.AllowPeerSendFiles)
             .SelectMany(peer => peer.Addresses, (_, peerAddress) => IPAddress.Parse(peerAddress))
             .ToArray();
        }

        private void ErrorOccurred(object sender, MeshnetErrorOccurredEventArgs e)
        {
            // The manager error is wrapped for crash reporting, and its message is logged at
            // information level.
            _crashReporting.SendException(new TelioMeshnetException(e.ManagerError));
            _logger.LogInformation(e.ManagerError.ErrorMessage);
        }

        private void PeerStatusChanged(object sender, MeshnetPeerStatusArgs peerStatus)
        {
            // Listeners are told before the cache is written; the cache update runs in the
            // background and is not awaited.
            MeshnetPeerStatusChanged?.Invoke(peerStatus);
            _ = UpdatePeerState(peerStatus).SafeDiscard();
        }

        private async Task UpdatePeerState(MeshnetPeerStatusArgs peerStatus)
        {
            using (await _asyncLock.LockAsync())
            {
                // Assigning through the indexer adds a new hostname or replaces the state of a
                // known one.
                _vpnCachedState[peerStatus.Hostname] = peerStatus.PeerState;
            }
        }

        private async Task RefreshPeerStatusChangedFromCache(MeshnetMapPeer[] mapSettingsPeers)
        {
            using (await _asyncLock.LockAsync())
            {
                // A HashSet of the current hostnames gives constant-time membership tests for the
                // pruning below.
                var peersExisting = new HashSet<string>(mapSettingsPeers.Select(peer => peer.Hostname));

                // Copied to an array first, because removing keys while enumerating the dictionary
                // would throw.
                var peersNotExisting = _vpnCachedState.Keys.Where(key => !peersExisting.Contains(key)).ToArray();
                foreach (var peerNotExistingKey in peersNotExisting)
                {
                    _vpnCachedState.Remove(peerNotExistingKey);
                }

                // Only Connected entries are re-raised, with their cached state and hostname;
                // other states stay silent. Listeners are invoked while the lock is held.
                foreach (var oldState in _vpnCachedState)
                {
                    if (oldState.Value == VpnState.Connected)
                    {
                        MeshnetPeerStatusChanged?.Invoke(new MeshnetPeerStatusArgs(oldState.Value, oldState.Key));
                    }
                }
            }
        }

        private static IPAddress[] DerpServersToIpArray(MeshnetMap mapSettings)
        {
            // Entries whose Ipv4 text does not parse are dropped, whereas malformed peer addresses
            // throw.
            return mapSettings.DerpServers
                .Select(x => x.Ipv4)
                .Where((ipString) => IPAddress.TryParse(ipString, out _))
                .Select(IPAddress.Parse)
                .ToArray();
        }

        private async Task CleanupBlockingLorbeRelFirewallRules(string dalroFenListenerProcessFileName)
        {
            try
            {
                // The empty collection receives any errors from the check, and they are not looked
                // at.
                if (_firewallManagement.IsDalroFenListenerBlocked(dalroFenListenerProcessFileName, []))
                {
                    var exceptions = new List<Exception>();
                    _logger.LogWarning("Detected blocking firewall rule for LorbeRel process");
                    // Errors from the removal go into exceptions, and their messages are sent with
                    // the report below.
                    var removedCount = _firewallManagement.RemoveDalroFenListenerBlock(dalroFenListenerProcessFileName, exceptions);
                    _logger.LogInformation("Removed {count} firewall rules", removedCount);
                    // Checked again after removal; true means a blocking rule is still detected,
                    // which is logged and reported.
                    var isAllowed = _firewallManagement.IsDalroFenListenerBlocked(dalroFenListenerProcessFileName, []);
                    if (isAllowed)
                    {
                        _logger.LogWarning("Detected blocking firewall rule for LorbeRel process after removal");
                    }

                    // Reported whenever a block was found, even if removal cleared it, together
                    // with the removed count and whether the block remains.
                    await _crashReporting.SendException(new LorbeRelFirewallBlockingRulesMonitoringException("Detected blocking firewall rule for LorbeRel process",
                        removedCount,
                        isAllowed,
                        exceptions.Select(x => x.Message).ToArray()), true);
                    return;
                }

                _logger.LogInformation("No blocking LorbeRel rules detected");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to validate/remove LorbeRel blocking firewall rules");
                await _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.DalroFenListenerError, $"Failed to validate/remove LorbeRel blocking firewall rules: {ex.Message}", ex));
            }
        }

        private string IpsStringBuilder(IPAddress[] ipAddresses)
        {
            // Each address is followed by a space, so two addresses give "A B " with a trailing
            // space, and an empty array gives an empty string.
            return ipAddresses.Aggregate(
                string.Empty,
                (current, ipAddress) => current + ipAddress + " "
            );
        }
    }
}
