/*
 * Wraps the Meshnet device repository for device listing and per-device permission changes. Every
 * failure becomes a log entry, a crash report, and a Failure status or empty result rather than an
 * exception. Each permission or delete method runs in the same order: change the device through
 * the repository, raise the shared peers-updated event, then ask the manager to reapply peer or
 * routing permissions. The incoming-connection methods act on a list of devices in parallel, while
 * routing, local-network and delete act on one device. The events object is exposed so other
 * components can subscribe to the notifications these methods raise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.MeshNet.Service;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Logging;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.MeshNet
{
    public class MeshnetServiceDevices : IMeshnetServiceDevices
    {
        private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
        private readonly ICrashReporting _crashReporting;
        private readonly IMeshnetManager _meshnetManager;
        /// <summary>
        /// Shared event hub. Every repository change here that completes without throwing raises
        /// UpdatePeers on it before permissions are reapplied.
        /// </summary>
        public IMeshnetServiceEvents ServiceEvents { get; }

        private readonly Logging.Abstractions.ILog _log = LogProvider.GetCurrentClassLogger();

        public MeshnetServiceDevices(
            IMeshnetDeviceRepository meshnetDeviceRepository,
            ICrashReporting crashReporting,
            IMeshnetManager meshnetManager,
            IMeshnetServiceEvents serviceEvents)
        {
            ServiceEvents = serviceEvents;
            _meshnetDeviceRepository = meshnetDeviceRepository;
            _crashReporting = crashReporting;
            _meshnetManager = meshnetManager;
        }

        /// <summary>
        /// Returns the repository's devices as an array. If the repository call throws, the error
        /// is logged, reported as MachineListGetFailed and an empty array is returned, so callers
        /// cannot tell a failure from having no devices.
        /// </summary>
        public async Task<MeshnetDevice[]> Devices()
        {
            try
            {
                return (await _meshnetDeviceRepository.GetDevices()).SafeToArray();
            }
            catch (Exception e)
            {
                _log.Error("Failed to get Meshnet devices.", e);
                _crashReporting.SendException(new MeshnetException(
                    MeshnetExceptionType.MachineListGetFailed,
                    $"Failed to get Meshnet devices: {e}",
                    e));
                return Array.Empty<MeshnetDevice>();
            }
        }

        /// <summary>
        /// Applies the block to every listed device concurrently, then raises the peers event and
        /// reapplies peer permissions. The returned status is the validated result of that reapply,
        /// not of the per-device calls.
        /// </summary>
        public async Task<MeshnetReturnStatus> BlockIncomingConnection(
            IList<MeshnetDevice> meshnetDevices)
        {
            try
            {
                // Each device runs on its own Task.Run. Awaiting WhenAll waits for all of them and
                // then rethrows the first fault, so some devices may already be blocked when the
                // method reports Failure, and the event and reapply below are skipped. An empty
                // list completes at once and still reaches the event and reapply.
                await Task.WhenAll(meshnetDevices
                    .Select(device => Task.Run(async () =>
                        (await _meshnetDeviceRepository.BlockIncomingConnection(device.Identifier))
                        .ExecuteWithValidate(MeshnetExceptionType.BlockIncomingConnectionFailed,
                            "Failed to block incoming connection."))));

                // Raised only after every device call finished without throwing and before the
                // reapply, so subscribers are notified even if reapplying later fails.
                ServiceEvents.UpdatePeers(this, EventArgs.Empty);
                return (await _meshnetManager.ReapplyPeersPermissions())
                    .ExecuteWithValidate(MeshnetExceptionType.ReapplyPeersPermissionsFailed,
                        "Failed to block incoming connection.");
            }
            catch (Exception e)
            {
                _log.Error("Failed to block incoming connection.", e);
                _crashReporting.SendException(new MeshnetException(
                    MeshnetExceptionType.BlockIncomingConnectionFailed,
                    $"Failed to block incoming connection: {e}",
                    e));
                return MeshnetReturnStatus.Failure;
            }
        }

        /// <summary>
        /// Mirror of BlockIncomingConnection using the allow repository call and
        /// AllowIncomingConnectionFailed for reporting. The same concurrency and partial-completion
        /// behaviour applies when one device fails.
        /// </summary>
        public async Task<MeshnetReturnStatus> AllowIncomingConnection(
            IList<MeshnetDevice> meshnetDevices)
        {
            try
            {
                await Task.WhenAll(meshnetDevices
                    .Select(device => Task.Run(async () =>
                        (await _meshnetDeviceRepository.AllowIncomingConnection(device.Identifier))
                        .ExecuteWithValidate(MeshnetExceptionType.AllowIncomingConnectionFailed,
                            "Failed to allow incoming connection."))));

                ServiceEvents.UpdatePeers(this, EventArgs.Empty);
                return (await _meshnetManager.ReapplyPeersPermissions())
                    .ExecuteWithValidate(MeshnetExceptionType.ReapplyPeersPermissionsFailed,
                        "Failed to allow incoming connection.");
            }
            catch (Exception e)
            {
                _log.Error("Failed to allow incoming connection.", e);
                _crashReporting.SendException(new MeshnetException(
                    MeshnetExceptionType.AllowIncomingConnectionFailed,
                    $"Failed to allow incoming connection: {e}",
                    e));
                return MeshnetReturnStatus.Failure;
            }
        }

        /// <summary>
        /// Changes a single device, then reapplies routing permissions rather than peer
        /// permissions. A reapply failure is reported under the same AllowTrafficRoutingFailed type
        /// as the device call.
        /// </summary>
        public async Task<MeshnetReturnStatus> AllowTrafficRouting(
            MeshnetDevice meshnetDevice)
        {
            try
            {
                (await _meshnetDeviceRepository.AllowTrafficRouting(meshnetDevice.Identifier))
                    .ExecuteWithValidate(MeshnetExceptionType.AllowTrafficRoutingFailed,
                        "Failed to allow traffic routing.");

                // As in the other methods, the event is raised between the device change and the
                // permission reapply, so it fires even if the reapply fails.
                ServiceEvents.UpdatePeers(this, EventArgs.Empty);

                return (await _meshnetManager.ReapplyRoutingPermissions())
                    .ExecuteWithValidate(MeshnetExceptionType.AllowTrafficRoutingFailed,
                        "Failed to allow traffic routing.");
            }
            catch (Exception e)
            {
                _log.Error("Failed to allow traffic routing.", e);
                _crashReporting.SendException(new MeshnetException(
                    MeshnetExceptionType.AllowTrafficRoutingFailed,
                    $"Failed to allow traffic routing: {e}",
                    e));
                return MeshnetReturnStatus.Failure;
            }
        }

        /// <summary>
        /// Same sequence as AllowTrafficRouting, with the block repository call and
        /// BlockTrafficRoutingFailed used for both validations and the catch report.
        /// </summary>
        public async Task<MeshnetReturnStatus> BlockTrafficRouting(
            MeshnetDevice meshnetDevice)
        {
            try
            {
                (await _meshnetDeviceRepository.BlockTrafficRouting(meshnetDevice.Identifier))
                    .ExecuteWithValidate(MeshnetExceptionType.BlockTrafficRoutingFailed,
                        "Failed to block traffic routing.");

                ServiceEvents.UpdatePeers(this, EventArgs.Empty);

                return (await _meshnetManager.ReapplyRoutingPermissions())
                    .ExecuteWithValidate(MeshnetExceptionType.BlockTrafficRoutingFailed,
                        "Failed to block traffic routing.");
            }
            catch (Exception e)
            {
                _log.Error("Failed to block traffic routing.", e);
                _crashReporting.SendException(new MeshnetException(
                    MeshnetExceptionType.BlockTrafficRoutingFailed,
                    $"Failed to block traffic routing: {e}",
                    e));
                return MeshnetReturnStatus.Failure;
            }
        }

        /// <summary>
        /// Local network access changes also go through ReapplyRoutingPermissions, not the peers
        /// variant used by the incoming-connection methods.
        /// </summary>
        public async Task<MeshnetReturnStatus> AllowLocalNetworkAccess(
            MeshnetDevice meshnetDevice)
        {
            try
            {
                (await _meshnetDeviceRepository.AllowLocalNetworkAccess(meshnetDevice.Identifier))
                    .ExecuteWithValidate(MeshnetExceptionType.AllowLocalNetworkAccessFailed,
                        "Failed to allow local network access.");

                ServiceEvents.UpdatePeers(this, EventArgs.Empty);

                return (await _meshnetManager.ReapplyRoutingPermissions())
                    .ExecuteWithValidate(MeshnetExceptionType.AllowLocalNetworkAccessFailed,
                        "Failed to allow local network access.");
            }
            catch (Exception e)
            {
                _log.Error("Failed to allow local network access.", e);
                _crashReporting.SendException(new MeshnetException(
                    MeshnetExceptionType.AllowLocalNetworkAccessFailed,
                    $"Failed to allow local network access: {e}",
                    e));
                return MeshnetReturnStatus.Failure;
            }
        }

        /// <summary>
        /// Same sequence as AllowLocalNetworkAccess with the block repository call and
        /// BlockLocalNetworkAccessFailed.
        /// </summary>
        public async Task<MeshnetReturnStatus> BlockLocalNetworkAccess(
            MeshnetDevice meshnetDevice)
        {
            try
            {
                (await _meshnetDeviceRepository.BlockLocalNetworkAccess(meshnetDevice.Identifier))
                    .ExecuteWithValidate(MeshnetExceptionType.BlockLocalNetworkAccessFailed,
                        "Failed to block local network access.");

                ServiceEvents.UpdatePeers(this, EventArgs.Empty);

                return (await _meshnetManager.ReapplyRoutingPermissions())
                    .ExecuteWithValidate(MeshnetExceptionType.BlockLocalNetworkAccessFailed,
                        "Failed to block local network access.");
            }
            catch (Exception e)
            {
                _log.Error("Failed to block local network access.", e);
                _crashReporting.SendException(new MeshnetException(
                    MeshnetExceptionType.BlockLocalNetworkAccessFailed,
                    $"Failed to block local network access: {e}",
                    e));
                return MeshnetReturnStatus.Failure;
            }
        }

        /// <summary>
        /// Projects each device to its PublicKey in list order. A null list or null element throws
        /// inside the try, which is logged, reported as Unknown and yields an empty array.
        /// </summary>
        private string[] GetPublicKeysFromDevices(IList<MeshnetDevice> meshnetDevices)
        {
            try
            {
                return meshnetDevices
                    .Select(device => device.PublicKey)
                    .ToArray();
            }
            catch (Exception e)
            {
                _log.Error("Failed to get Meshnet public keys from devices.", e);
                _crashReporting.SendException(new MeshnetException(
                    MeshnetExceptionType.Unknown,
                    $"Failed to get Meshnet public keys from devices: {e}",
                    e));
                return Array.Empty<string>();
            }
        }

        /// <summary>
        /// Deletes the device, raises the peers event and reapplies peer permissions. Unlike the
        /// other methods, the repository receives the whole device rather than its identifier.
        /// </summary>
        public async Task<MeshnetReturnStatus> DeleteDevice(MeshnetDevice meshnetDevice)
        {
            try
            {
                (await _meshnetDeviceRepository.DeleteMachine(meshnetDevice))
                    .ExecuteWithValidate(MeshnetExceptionType.DeleteMachineFailed,
                        "Failed to delete device.");

                ServiceEvents.UpdatePeers(this, EventArgs.Empty);
                
                (await _meshnetManager.ReapplyPeersPermissions())
                    .ExecuteWithValidate(MeshnetExceptionType.ReapplyPeersPermissionsFailed,
                        "Failed to delete device.");

                // The reapply result is not returned as in the incoming-connection methods.
                // Success comes back whenever neither awaited call nor its validation threw.
                return MeshnetReturnStatus.Success;
            }
            catch (Exception e)
            {
                _log.Error("Failed to delete device.", e);
                _crashReporting.SendException(new MeshnetException(
                    MeshnetExceptionType.DeleteMachineFailed,
                    $"Failed to delete device: {e}",
                    e));
                return MeshnetReturnStatus.Failure;
            }
        }
    }
}
