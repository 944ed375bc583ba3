/*
 * Manages the list of image files attached to a feedback report. AddScreenShot opens a file
 * dialog, wraps the chosen path in a Screenshot and flags whether the file fits the size limit.
 * Oversized files are still listed; the bug-report screen refuses to send while any is flagged.
 * Each add, each removal and each activation recomputes whether the add button is shown, hiding it
 * once the attachment limit is reached. The owning screen sets IsSending while a report is being
 * sent.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Models.UserFeedback;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback
{
    public class SceenshotAttachmentViewModel : Screen
    {
        private const int FileSizeLimitMegabytes = 5;
        private const int FileAttachmentLimit = 5;

        private readonly IFileDialogService _openImageDialog;

        private ObservableCollection<Screenshot> _screenshots;

        private bool _addScreenShotButtonVisible;
        private bool _isSending;

        /// <summary>
        /// Formats the limit into the translated message; for example, 5 becomes "5MB".
        /// </summary>
        public string FileSizeLimitMessage => TranslationKeys.UserFeedbackFileSizeLimit.GetValue($"{FileSizeLimitMegabytes}MB");

        public SceenshotAttachmentViewModel(IFileDialogService openImageDialog)
        {
            _openImageDialog = openImageDialog;
            Screenshots = new ObservableCollection<Screenshot>();
            AddScreenShotButtonVisible = true;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // Screenshots has a public setter, so the count is checked again whenever the screen
            // activates.
            UpdateAddScreenShotButtonVisibility();
        }

        public ObservableCollection<Screenshot> Screenshots
        {
            get => _screenshots;
            set => Set(ref _screenshots, value);
        }

        public bool IsSending
        {
            get => _isSending;
            set => Set(ref _isSending, value);
        }

        public bool AddScreenShotButtonVisible
        {
            get => _addScreenShotButtonVisible;
            set => Set(ref _addScreenShotButtonVisible, value);
        }

        public void RemoveScreenShot(Screenshot screenShot)
        {
            // Remove returns false for an item that is not in the list, and visibility is
            // recomputed either way.
            Screenshots.Remove(screenShot);
            UpdateAddScreenShotButtonVisibility();
        }

        public void AddScreenShot()
        {
            const string fileFormatName = ".png";
            const string fileFormatFilter = "Image files (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png";
            var path = _openImageDialog.GetFile(fileFormatName, fileFormatFilter);
            // A null or empty path adds nothing.
            if (!string.IsNullOrEmpty(path))
            {
                var screenshot = new Screenshot(path);
                // Example: with the 5 MB limit, a file whose Size is at most MegabytesToBytes(5)
                // is marked correct. A larger file is kept in the list but flagged.
                screenshot.IsCorrectSize = screenshot.Size <= NumericExtensions.MegabytesToBytes(FileSizeLimitMegabytes);
                Screenshots.Add(screenshot);
                UpdateAddScreenShotButtonVisibility();
            }
        }

        private void UpdateAddScreenShotButtonVisibility()
        {
            // Example: with a limit of 5, the button is visible for 0 to 4 screenshots and hidden
            // at 5 or more.
            AddScreenShotButtonVisible = Screenshots.Count < FileAttachmentLimit;
        }
    }
}
