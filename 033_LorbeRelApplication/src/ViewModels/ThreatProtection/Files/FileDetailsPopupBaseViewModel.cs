/*
 * Backs a file details popup. It takes a FileDetailsItemModel at construction, copies its scan
 * results into a bindable list, and offers actions that open the file's folder or copy its origin
 * text. Each user action first publishes an interaction event through the event facade.
 * Deactivation publishes FileDetailsPopupClose with the details Id.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection.FileProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Shared;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Files
{
    public class FileDetailsPopupBaseViewModel : Screen
    {
        private const int FilePathTooLongAnalyticsErrorCode = 1002;
        private readonly IEventFacade _eventFacade;
        private readonly IBridaLiaDeveloperEvents _developerEvents;
        private readonly IBridaLiaAnalytics _analytics;

        private FileDetailsItemModel _details;

        public FileDetailsItemModel Details
        {
            get => _details;
            set
            {
                if (Equals(_details, value))
                {
                    return;
                }

                _details = value;
                NotifyOfPropertyChange(nameof(Details));
            }
        }

        public FileDetailsPopupBaseViewModel(
            IEventFacade eventFacade,
            IBridaLiaDeveloperEvents developerEvents,
            FileDetailsItemModel details)
        {
            // Created before Details is set, so the view always binds to a non-null list, even
            // when details or its scan results are null or empty.
            ScanResults = new BindableCollection<ScanResult>();
            _eventFacade = eventFacade;
            _developerEvents = developerEvents;
            Details = details;

            if (details?.ScanResults?.Any() is true)
            {
                ScanResults.Clear();
                ScanResults.AddRange(details?.ScanResults);
                ScanResults.Refresh();
            }
        }

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            if (Details != null)
            {
                // The publish task is discarded, so deactivation does not wait on subscribers;
                // nothing is published when Details is null.
                _ = _eventFacade.PublishOnUIThreadAsync(new FileDetailsPopupClose { Id = Details.Id });
            }
            return base.OnDeactivateAsync(close, cancellationToken);
        }

        public BindableCollection<ScanResult> ScanResults { get; }

        public void Close()
        {
            TryCloseAsync();
        }

        public void OpenFileLocation()
        {
            _eventFacade.Publish(new FileDetailsOpenFileLocationClicked()).SafeIgnore();
            if (Details?.FilePath != null)
            {
                string path = Details.FilePath;

                // Paths longer than 260 characters, the classic Windows path limit, are never
                // opened.
                if (path.Length > 260)
                {
                    _analytics?.LogInfo(
                        "Threat Protection scanned file path too long to open",
                        FilePathTooLongAnalyticsErrorCode);
                    return;
                }

                bool result = false;
                // Walks up from the file to the nearest directory that still exists. For example,
                // C:\a\b\f.exe tries C:\a\b, then C:\a if b is gone. Past the root
                // GetDirectoryName returns null, and the method ends without starting any process.
                while (!result)
                {
                    path = Path.GetDirectoryName(path);
                    if (path == null)
                    {
                        return;
                    }

                    if (Directory.Exists(path))
                    {
                        result = true;
                    }
                }

                Process.Start(path);
            }
        }

        public void CopyFileOriginText()
        {
            _eventFacade.Publish(new FileDetailsCopyFileOriginTextClicked()).SafeIgnore();
            // A null or empty origin leaves the clipboard untouched.
            if (!string.IsNullOrEmpty(Details?.FileOrigin))
            {
                Clipboard.SetDataObject(Details.FileOrigin);
            }
        }
    }
}
