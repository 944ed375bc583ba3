/*
 * Shows one file's details in a popup window and offers opening its folder and copying its origin.
 * The constructor copies the model's scan results into a bindable collection, whose size also
 * decides whether the window sizes to its content. When the screen deactivates, it publishes a
 * close message carrying the file's Id. Opening the location climbs from the file path to the
 * nearest folder that exists, and each action logs an analytics click only after it has acted.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using FendaTo.BridaLia.Enums;
using FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Files.FileDetailsPopup
{
    public class FileDetailsPopupViewModel : Screen
    {
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionAnalytics _threatProtectionAnalytics;
        private readonly IBridaLiaDeveloperEvents _developerEvents;

        public FileDetailsItemModel Details { get; set; }
        /// <summary>
        /// True for zero or one result; for example, two scan results make it false.
        /// </summary>
        public bool ResizeToContent => ScanResults.Count <= 1;
        
        public FileDetailsPopupViewModel(
            IEventFacade eventFacade,
            IThreatProtectionAnalytics threatProtectionAnalytics,
            IBridaLiaDeveloperEvents developerEvents,
            FileDetailsItemModel details)
        {
            _eventFacade = eventFacade;
            _threatProtectionAnalytics = threatProtectionAnalytics;
            _developerEvents = developerEvents;
            Details = details;

            // Null details or null or empty results leave the collection empty, and
            // ResizeToContent stays true.
            if (details?.ScanResults?.Any() == true)
            {
                ScanResults.Clear();
                ScanResults.AddRange(details?.ScanResults);
                // Refresh raises a reset notification so bindings re-read the whole collection.
                ScanResults.Refresh();
            }
        }

        protected override Task OnDeactivateAsync(bool close, System.Threading.CancellationToken cancellationToken)
        {
            // Tells others which file's popup closed, by Id; a popup without Details tells no one.
            if (Details != null)
            {
                _eventFacade.PublishOnUIThreadAsync(new FileDetailsPopupCloseMessage
                {
                    Id = Details.Id
                });
            }
            
            return base.OnDeactivateAsync(close, cancellationToken);
        }

        public BindableCollection<ScanResult> ScanResults { get; } = new BindableCollection<ScanResult>();

        /// <summary>
        /// Does nothing if the view is not a Window or has not been created.
        /// </summary>
        public void Focus() => (GetView() as Window)?.Activate();

        public void OpenFileLocation()
        {
            if (Details?.FilePath == null)
            {
                return;
            }

            var filePath = Details.FilePath;

            // Paths longer than 260 characters are logged as a warning with code 1002 and are not
            // opened.
            if (filePath.Length > 260)
            {
                _developerEvents.Log(1002, LogLevel.Warning, "Threat Protection scanned file path too long to open");
                return;
            }

            var directoryExists = false;
            // Each pass strips one level. For C:\a\b\f.exe, where C:\a\b is gone but C:\a exists,
            // it tries C:\a\b and then opens C:\a. Going past the root gives null, and the method
            // returns without opening anything.
            while (!directoryExists)
            {
                filePath = Path.GetDirectoryName(filePath);

                if (filePath == null)
                {
                    return;
                }

                if (Directory.Exists(filePath))
                {
                    directoryExists = true;
                }
            }

            Process.Start(filePath);

            _threatProtectionAnalytics.TabOrScreenClicked("threat_protection_activity_file_pop_up", "show_folder");
        }

        public void CopyFileOriginText()
        {
            // A null or empty origin copies nothing and logs nothing.
            if (!string.IsNullOrEmpty(Details?.FileOrigin))
            {
                Clipboard.SetText(Details.FileOrigin);
                _threatProtectionAnalytics.TabOrScreenClicked("threat_protection_activity_file_pop_up", "copy_link");
            }
        }
    }
}
