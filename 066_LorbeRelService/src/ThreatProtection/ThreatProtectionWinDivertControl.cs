/*
 * Answers questions about the installed WinDivert driver by delegating to
 * ILorbeRelWinDivertLocator. It removes the driver only when detection returns MelranexWinDivert.
 * Removal goes through IInstanceSafeWinDivertInteractor, and then the installed driver is looked
 * up again to log whether it is gone.
 */
using System;
using System.Threading.Tasks;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.Infrastructure.WinDivert;
using LorbeRel.WinDivert.Utils.Interfaces;
using LorbeRel.WinDivert.Utils.Model;
using LorbeRel.Core.Interfaces.WinDivert;

namespace LorbeRel.Service.ThreatProtection;

public class ThreatProtectionWinDivertControl : IThreatProtectionWinDivertControl
{
    private static readonly ILog _logger = LogProvider.GetLogger("ThreatProtection");
    private readonly ILorbeRelWinDivertLocator _winDivertLocator;
    private readonly IInstanceSafeWinDivertInteractor _instanceSafeWinDivertInteractor;
    private readonly ICrashReporting _crashReporting;

    public ThreatProtectionWinDivertControl(ILorbeRelWinDivertLocator winDivertLocator,
        ICrashReporting crashReporting, IInstanceSafeWinDivertInteractor instanceSafeWinDivertInteractor)
    {
        _winDivertLocator = winDivertLocator;
        _instanceSafeWinDivertInteractor = instanceSafeWinDivertInteractor;
        _crashReporting = crashReporting;
    }

    public WinDivertType DetectWinDivert()
    {
        return _winDivertLocator.Detect();
    }

    public ServiceDescriptor GetInstalledWinDivert()
    {
        return _winDivertLocator.GetInstalledWinDivert();
    }

    public string GetInstallDirectory()
    {
        return _winDivertLocator.GetInstallDirectory();
    }

    /// <summary>
    /// Only a driver detected as LorbeRel's is removed. Unknown is reported but not removed, and
    /// any other type is left alone without logging.
    /// </summary>
    public async Task RemoveWinDivert()
    {
        var detected = DetectWinDivert();
        switch (detected)
        {
            case WinDivertType.MelranexWinDivert:
                RemoveMelranexWinDivert();
                break;

            case WinDivertType.UnknownWinDivert:
                // One shared constant serves as both the exception text and the warning message.
                var exception = Consts.UnknownWinDivertRemoveMessage;
                _crashReporting.SendException(new WinDivertException(exception), true, true);
                _logger.Warn(exception);
                break;
        }

        // Nothing here is awaited in practice; the method finishes synchronously and returns an
        // already completed task.
        await Task.CompletedTask;
    }
    
    private void RemoveMelranexWinDivert()
    {
        _logger.Info("Removing Melranex's WinDivert");

        try
        {
            // A failed removal is only logged. The lookup below still runs and decides which
            // outcome is logged.
            _instanceSafeWinDivertInteractor.RemoveWinDivert();
        }
        catch (Exception e)
        {
            _logger.Error("WinDivert removal failed", e);
        }

        var winDivert = GetInstalledWinDivert();
        // An empty descriptor from the locator is taken to mean that no driver remains installed.
        if (winDivert.IsEmpty)
        {
            _logger.Info("Melranex's WinDivert removed");
        }
        else
        {
            _logger.Error("Melranex's WinDivert was not removed");
        }
    }
}
