/*
 * Exposes the mesh peer list and changes per-device permissions. Each permission method first
 * picks a failure message and exception type from the flag, then sends the change to the device
 * repository and validates it. It then publishes MeshnetPeersUpdated for that device, and most
 * then have the manager reapply peer or routing permissions and return that validated status. Any
 * exception along the way is wrapped by ReportToCrash, logged and returned as
 * MeshnetReturnStatus.Error, so these methods report errors instead of throwing. Device lookups go
 * through Devices, which yields an empty array when the repository fails.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using FendaTo.Core.Interfaces;
using LorbeRel.Core;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Shared;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;
using static LorbeRel.Application.UIServices.Meshnet.Service.MeshnetValidatedExecution;
using MeshnetValidatedExecution = LorbeRel.Application.UIServices.Meshnet.Service.MeshnetValidatedExecution;

namespace LorbeRel.Application.UIServices.Meshnet;

public class MeshnetServiceDevices : IMeshnetServiceDevices
{
    private readonly ILogger _log;
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetManager _meshnetManager;
    private readonly IMeshnetServiceRefresher _meshnetRefresher;
    private readonly IDeveloperAnalytics _developerAnalytics;

    public MeshnetServiceDevices(
        IMeshnetDeviceRepository meshnetDeviceRepository,
        IMeshnetManager meshnetManager,
        IEventFacade eventFacade,
        IMeshnetServiceRefresher meshnetRefresher,
        ILogger<MeshnetServiceDevices> logger,
        IDeveloperAnalytics developerAnalytics)
    {
        _log = logger;
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _eventFacade = eventFacade;
        _meshnetManager = meshnetManager;
        _meshnetRefresher = meshnetRefresher;
        _developerAnalytics = developerAnalytics;
    }

    /// <summary>
    /// On failure the error is reported and an empty array is returned, so callers cannot tell a
    /// failed fetch from an empty mesh.
    /// </summary>
    public async Task<MeshnetDevice[]> Devices()
    {
        try
        {
            var devices = await _meshnetDeviceRepository.GetDevices();
            return devices.SafeToArray();
        }
        catch (Exception e)
        {
            ReportToCrash(MeshnetExceptionType.GetDevicesFailure, "Failed to get Meshnet devices", e);
            return [];
        }
    }

    /// <summary>
    /// The match is an exact, case-sensitive string comparison. The result is null when nothing
    /// matches or when the fetch failed.
    /// </summary>
    public async Task<MeshnetDevice> GetDeviceByIp(string ip)
    {
        var devices = await Devices();
        return devices.FirstOrDefault(x => x.DeviceIp.Equals(ip));
    }

    /// <summary>
    /// The same lookup runs against MagicDns, so a host name that differs only in letter case does
    /// not match.
    /// </summary>
    public async Task<MeshnetDevice> GetDeviceByHostName(string hostName)
    {
        var devices = await Devices();
        return devices.FirstOrDefault(x => x.MagicDns.Equals(hostName));
    }

    /// <summary>
    /// Incoming-connection changes reapply peer permissions. A failed reapply is typed
    /// StatusReapplyFailure rather than the allow or block type chosen here.
    /// </summary>
    public async Task<MeshnetReturnStatus> PermissionIncomingConnection(MeshnetDevice meshnetDevice, bool allowIncomingConnection)
    {
        var statusError = allowIncomingConnection
            ? "Failed to allow incoming connection"
            : "Failed to block incoming connection";
        var exceptionType = allowIncomingConnection
            ? MeshnetExceptionType.PermissionInAllow
            : MeshnetExceptionType.PermissionInBlock;
            
        try
        {
            // Only the device's Identifier goes to the repository; the whole device goes into the
            // published event.
            var result = await _meshnetDeviceRepository.PermissionIncomingConnection(meshnetDevice.Identifier, allowIncomingConnection);
            MeshnetValidatedExecution.ExecuteWithValidate(result, exceptionType, $"{statusError}.");

            // The event is published after the repository change but before the reapply, so
            // listeners are already notified if the reapply then fails.
            await _eventFacade.PublishAsync(new MeshnetPeersUpdated(meshnetDevice));
            
            return MeshnetValidatedExecution.ExecuteWithValidate(
                await _meshnetManager.ReapplyPeersPermissions(),
                MeshnetExceptionType.StatusReapplyFailure,
                $"{statusError}.");
        }
        catch (Exception e)
        {
            ReportToCrash(exceptionType, statusError, e);
            return MeshnetReturnStatus.Error;
        }
    }

    /// <summary>
    /// Routing changes reapply routing permissions, and a failed reapply keeps the allow or block
    /// exception type.
    /// </summary>
    public async Task<MeshnetReturnStatus> PermissionTrafficRouting(MeshnetDevice meshnetDevice, bool allowTrafficRouting)
    {
        var statusError = allowTrafficRouting
            ? "Failed to allow traffic routing"
            : "Failed to block traffic routing";
        var exceptionType = allowTrafficRouting
            ? MeshnetExceptionType.PermissionRoutingAllow
            : MeshnetExceptionType.PermissionRoutingBlock;
            
        try
        {
            var result = await _meshnetDeviceRepository.PermissionTrafficRouting(meshnetDevice.Identifier, allowTrafficRouting);
            MeshnetValidatedExecution.ExecuteWithValidate(result, exceptionType, $"{statusError}.");

            await _eventFacade.PublishAsync(new MeshnetPeersUpdated(meshnetDevice));
            
            return MeshnetValidatedExecution.ExecuteWithValidate(
                await _meshnetManager.ReapplyRoutingPermissions(),
                exceptionType,
                $"{statusError}.");
        }
        catch (Exception e)
        {
            ReportToCrash(exceptionType, statusError, e);
            return MeshnetReturnStatus.Error;
        }
    }

    /// <summary>
    /// Local network access is also applied through ReapplyRoutingPermissions, the same call that
    /// traffic routing uses.
    /// </summary>
    public async Task<MeshnetReturnStatus> PermissionLocalNetworkAccess(MeshnetDevice meshnetDevice, bool allowLocalNetworkAccess)
    {
        var statusError = allowLocalNetworkAccess
            ? "Failed to allow local network access"
            : "Failed to block local network access";
        var exceptionType = allowLocalNetworkAccess
            ? MeshnetExceptionType.PermissionLocalAllow
            : MeshnetExceptionType.PermissionLocalBlock;
            
        try
        {
            var result = await _meshnetDeviceRepository.PermissionLocalNetworkAccess(meshnetDevice.Identifier, allowLocalNetworkAccess);
            MeshnetValidatedExecution.ExecuteWithValidate(result, exceptionType, $"{statusError}.");

            await _eventFacade.PublishAsync(new MeshnetPeersUpdated(meshnetDevice));
            
            return MeshnetValidatedExecution.ExecuteWithValidate(
                await _meshnetManager.ReapplyRoutingPermissions(),
                exceptionType,
                $"{statusError}.");
        }
        catch (Exception e)
        {
            ReportToCrash(exceptionType, statusError, e);
            return MeshnetReturnStatus.Error;
        }
    }

    /// <summary>
    /// The flag is sent as the repository's peer-send-files permission, and peer permissions are
    /// then reapplied. The first validation's message has no trailing period, unlike the reapply
    /// message.
    /// </summary>
    public async Task<MeshnetReturnStatus> PermissionReceivingFiles(MeshnetDevice meshnetDevice, bool allowReceivingFiles)
    {
        var statusError = allowReceivingFiles ? "Failed to allow receive files" : "Failed to block receive files";
        var exceptionType = allowReceivingFiles
            ? MeshnetExceptionType.PermissionFilesAllow
            : MeshnetExceptionType.PermissionFilesBlock;
            
        try
        {
            var result = await _meshnetDeviceRepository.PermissionPeerSendFiles(meshnetDevice.Identifier, allowReceivingFiles);
            MeshnetValidatedExecution.ExecuteWithValidate(
                result,
                exceptionType,
                statusError);
            
            await _eventFacade.PublishAsync(new MeshnetPeersUpdated(meshnetDevice));
            
            return MeshnetValidatedExecution.ExecuteWithValidate(
                await _meshnetManager.ReapplyPeersPermissions(),
                MeshnetExceptionType.StatusReapplyFailure,
                $"{statusError}.");
        }
        catch (Exception e)
        {
            ReportToCrash(exceptionType, statusError, e);
            return MeshnetReturnStatus.Error;
        }
    }

    /// <summary>
    /// Deletion validates with analytics, reapplies both peer and routing permissions, then
    /// refreshes through the refresher. Success is returned explicitly rather than taken from a
    /// validation result.
    /// </summary>
    public async Task<MeshnetReturnStatus> DeleteDevice(MeshnetDevice meshnetDevice)
    {
        try
        {
            var result = await _meshnetDeviceRepository.DeleteMachine(meshnetDevice);
            MeshnetValidatedExecution.ExecuteWithValidate(result, MeshnetExceptionType.DeleteDeviceFailure, "Failed to delete device.", _developerAnalytics);

            await _eventFacade.PublishAsync(new MeshnetPeersUpdated(meshnetDevice));
            
            MeshnetValidatedExecution.ExecuteWithValidate(
                await _meshnetManager.ReapplyPeersPermissions(),
                MeshnetExceptionType.StatusReapplyFailure,
                "Failed to delete device.");
            
            MeshnetValidatedExecution.ExecuteWithValidate(
                await _meshnetManager.ReapplyRoutingPermissions(),
                MeshnetExceptionType.PermissionRoutingBlock,
                "Failed to delete device.");
            
            // Refresh runs last, after both reapply calls.
            await _meshnetRefresher.Refresh();
            
            return MeshnetReturnStatus.Success;
        }
        catch (Exception e)
        {
            ReportToCrash(MeshnetExceptionType.DeleteDeviceFailure, "Failed to delete device", e);
            return MeshnetReturnStatus.Error;
        }
    }

    /// <summary>
    /// For example, type PermissionFilesBlock, statusError "Failed to block receive files" and an
    /// exception whose message is "timeout" produce a MeshnetException with the message "Failed to
    /// block receive files: timeout", wrapping the original exception.
    /// </summary>
    private void ReportToCrash(MeshnetExceptionType type, string statusError, Exception e)
    {
        var exception = new MeshnetException(type, $"{statusError}: {e.Message}", e);
        _log.LogErrorReport(exception.StampStackTrace(), "Meshnet error. {0}.", statusError);
    }
    
    /// <summary>
    /// Unlike the other permission methods, nothing is reapplied on the manager. The result is the
    /// validated repository response, returned after the event is published.
    /// </summary>
    public async Task<MeshnetReturnStatus> PermissionAlwaysAcceptFiles(MeshnetDevice meshnetDevice, bool autoAccept)
    {
        var statusError = autoAccept
            ? "Failed to allow always accept files"
            : "Failed to block always accept files";
        var exceptionType = autoAccept
            ? MeshnetExceptionType.PermissionAlwaysAcceptFilesAllow
            : MeshnetExceptionType.PermissionAlwaysAcceptFilesBlock;
            
        try
        {
            var response = await _meshnetDeviceRepository.PermissionAlwaysAcceptFiles(meshnetDevice.Identifier, autoAccept);
            var result = MeshnetValidatedExecution.ExecuteWithValidate(response, exceptionType, statusError);
            
            await _eventFacade.PublishAsync(new MeshnetPeersUpdated(meshnetDevice));
            
            return result;
        }
        catch (Exception e)
        {
            ReportToCrash(exceptionType, statusError, e);
            return MeshnetReturnStatus.Error;
        }
    }
}
