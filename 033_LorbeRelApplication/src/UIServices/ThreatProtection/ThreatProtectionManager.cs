/*
 * Starts and stops web protection, file protection and vulnerability detection as one unit, and
 * reacts to availability changes. Start requests go through StartFeatures, which publishes pending
 * status events on the UI thread before and after the concurrent starts. Vulnerability detection
 * takes part in starts and stops only when the availability check reports it available.
 * IsDeprecated is refreshed at initialisation and on every ThreatProtectionAvailabilityChanged
 * event, and losing availability stops all features with the SubscriptionExpired origin.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.UIServices.ThreatProtection;

public class ThreatProtectionManager : IThreatProtectionManager, IEventHandler<ThreatProtectionAvailabilityChanged>
{
    private readonly IWebProtectionManager _webProtectionManager;
    private readonly IFileProtectionManager _fileProtectionManager;
    private readonly IVulnerabilityDetectionManager _vulnerabilityDetectionManager;
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionAvailabilityCheck _availabilityCheck;

    public ThreatProtectionManager(
        IWebProtectionManager webProtectionManager,
        IFileProtectionManager fileProtectionManager,
        IVulnerabilityDetectionManager vulnerabilityDetectionManager,
        IEventFacade eventFacade,
        IThreatProtectionAvailabilityCheck availabilityCheck)
    {
        _webProtectionManager = webProtectionManager;
        _fileProtectionManager = fileProtectionManager;
        _vulnerabilityDetectionManager = vulnerabilityDetectionManager;
        _eventFacade = eventFacade;
        _availabilityCheck = availabilityCheck;
    }

    /// <summary>
    /// Written only by OnInitializeAsync and Handle, so it stays false until one of them has run.
    /// </summary>
    public bool IsDeprecated { get; private set; }

    protected async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        IsDeprecated = await _availabilityCheck.IsDeprecated(cancellationToken);
    }

    /// <summary>
    /// Passes skipWebProtection through. Unlike StartAndEnableAllSettings, it leaves web protection
    /// categories untouched.
    /// </summary>
    public async Task<bool> StartAllFeatures(bool demandsRequired, ThreatProtectionFeatureCallerOrigin caller, bool skipWebProtection = false) => await StartFeatures(demandsRequired, caller, skipWebProtection);

    /// <summary>
    /// Starts every feature, then turns on all web protection categories.
    /// </summary>
    public async Task<bool> StartAndEnableAllSettings(bool demandsRequired, ThreatProtectionFeatureCallerOrigin caller)
    {
        var started = await StartFeatures(demandsRequired, caller);
        // Categories are turned on even when started is false; only the start result is returned.
        await EnableAllSettings();
        return started;
    }

    public async Task<bool> StopAllFeatures(ThreatProtectionFeatureCallerOrigin caller)
    {
        // The && short-circuits, so file protection Stop runs only after web protection Stop has
        // returned true. A false from web protection skips the file stop.
        var filesAndWebStopResult = await _webProtectionManager.Stop(caller)
                                    && await _fileProtectionManager.Stop(caller);

        if (!await _availabilityCheck.IsVulnerabilityDetectionAvailable())
        {
            // With vulnerability detection unavailable, the result reflects only the web and file
            // stops.
            return filesAndWebStopResult;
        }

        var vunleabilityStopResult = await _vulnerabilityDetectionManager.Stop(caller);

        return filesAndWebStopResult && vunleabilityStopResult;
    }

    public async Task Handle(ThreatProtectionAvailabilityChanged message, CancellationToken cancellationToken)
    {
        IsDeprecated = await _availabilityCheck.IsDeprecated(cancellationToken);

        var isAvailable = await _availabilityCheck.IsAvailable(cancellationToken);
        if (!isAvailable)
        {
            // SubscriptionExpired is not among the origins IsCallerUserIntent accepts, so this
            // stop is marked as not coming from the user.
            await StopAllFeatures(ThreatProtectionFeatureCallerOrigin.SubscriptionExpired);
        }
    }

    private async Task<bool> StartFeatures(bool demandsRequired, ThreatProtectionFeatureCallerOrigin caller, bool skipWebProtection = false)
    {
        // Subscribers see IsPending true while the starts run, and false once they have all
        // finished.
        await _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionStartAllFeaturesStatus { IsPending = true });

        var tpStatus = await EnableFeatures(demandsRequired, caller, skipWebProtection);

        await _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionStartAllFeaturesStatus { IsPending = false });

        return tpStatus;
    }

    private async Task<bool> EnableFeatures(bool demmandsRequired, ThreatProtectionFeatureCallerOrigin caller, bool skipWebProtection)
    {
        // Each Start call begins as soon as it is invoked, so the file start is already running
        // while the availability check is awaited. All included features then start concurrently.
        var startFeaturesTasks = new List<Task<bool>>
        {
            _fileProtectionManager.Start(caller),
        };

        if (!skipWebProtection)
        {
            startFeaturesTasks.Add(_webProtectionManager.Start(demmandsRequired, caller));
        }

        if (await _availabilityCheck.IsVulnerabilityDetectionAvailable())
        {
            var vunleabilityDetectionTask = _vulnerabilityDetectionManager.Start(caller);
            startFeaturesTasks.Add(vunleabilityDetectionTask);
        }

        var tasks = await Task.WhenAll(startFeaturesTasks);

        // The list always holds the file start, so it is never empty. The result is true only when
        // every included start returned true; for example, file true and web false gives false.
        return tasks.All(t => t);
    }

    private async Task EnableAllSettings()
    {
        await _webProtectionManager.TurnOnCategories();
    }
}
