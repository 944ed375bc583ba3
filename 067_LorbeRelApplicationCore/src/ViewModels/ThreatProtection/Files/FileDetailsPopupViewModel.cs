/*
 * Backs a popup with the details of one scanned file, taken from the FileDetailsItemModel passed
 * to the constructor. The constructor copies that model's scan results into a bindable collection,
 * which decides whether the window sizes to its content. The user can open the nearest existing
 * folder on the file's path or copy the file's origin to the clipboard, and each of these logs a
 * click to threat protection analytics. Deactivation publishes a close message carrying the file's
 * Id.
 */
namespace LorbeRel.Application.Core.ViewModels.ThreatProtection.Files;

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using Caliburn.Micro;

using LorbeRel.Core.Models.ThreatProtection;

using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using FendaTo.BridaLia.Interfaces;

using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.EventFacade.Infrastructure;

public class FileDetailsPopupViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionAnalytics _threatProtectionAnalytics;
    private readonly IBridaLiaDeveloperEvents _developerEvents;

    public FileDetailsItemModel? Details { get; set; }

    public BindableCollection<ScanResult> ScanResults { get; } = new();

    /// <summary>
    /// Zero or one result gives true; two or more give false.
    /// </summary>
    public bool ResizeToContent => ScanResults.Count <= 1;

    public FileDetailsPopupViewModel(
        IEventFacade eventFacade,
        IThreatProtectionAnalytics threatProtectionAnalytics,
        IBridaLiaDeveloperEvents developerEvents,
        FileDetailsItemModel? details)
    {
        _eventFacade = eventFacade;
        _threatProtectionAnalytics = threatProtectionAnalytics;
        _developerEvents = developerEvents;
        Details = details;
        // The "== true" test covers a null details and null ScanResults. In either case the
        // collection stays empty.
        if (details?.ScanResults?.Any() == true)
        {
            ScanResults.Clear();
            ScanResults.AddRange(details?.ScanResults);
            ScanResults.Refresh();
        }
    }

    /// <summary>
    /// Tells listeners which popup closed by its Id on every deactivation where Details is set; a
    /// popup without Details closes without telling listeners.
    /// </summary>
    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        if (Details != null)
        {
            _eventFacade.PublishOnUIThreadAsync(
                new FileDetailsPopupCloseMessage
                {
                    Id = Details.Id,
                });
        }
        return base.OnDeactivateAsync(close, cancellationToken);
    }

    public void Close()
    {
        TryCloseAsync();
    }

    public void Focus()
    {
        // Only a Window view is brought to the front; with any other view, or none, nothing
        // happens.
        if (GetView() is Window window)
        {
            window.Activate();
        }
    }

    public void OpenFileLocation()
    {
        if (Details?.FilePath != null)
        {
            var path = Details.FilePath;
            // A path longer than 260 characters is logged as a warning and not opened.
            if (path.Length > 260)
            {
                _developerEvents.Log(1002, FendaTo.BridaLia.Enums.LogLevel.Warning, "Threat Protection scanned file path too long to open");
                return;
            }

            var foundDirectory = false;
            // Walks up parent directories until one exists, e.g. C:\a\b\f.exe tries C:\a\b, then
            // C:\a. When GetDirectoryName returns null, no folder was found, and the method
            // returns without opening anything or logging.
            while (foundDirectory == false)
            {
                path = Path.GetDirectoryName(path);
                if (path == null)
                {
                    return;
                }

                if (Directory.Exists(path))
                {
                    foundDirectory = true;
                }
            }

            Process.Start(path);

            // The click is logged only after a folder was found and started.
            _threatProtectionAnalytics.TabOrScreenClicked(
                "threat_protection_activity_file_pop_up",
                "show_folder");
        }
    }

    public void CopyFileOriginText()
    {
        // A null or empty origin does nothing and logs nothing.
        if (!string.IsNullOrEmpty(Details?.FileOrigin))
        {
            Clipboard.SetDataObject(Details.FileOrigin);
            _threatProtectionAnalytics.TabOrScreenClicked(
                "threat_protection_activity_file_pop_up",
                "copy_link");
        }
    }
}
