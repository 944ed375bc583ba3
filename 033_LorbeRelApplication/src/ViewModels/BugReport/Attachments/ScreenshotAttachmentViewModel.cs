/*
 * Keeps the list of screenshot files attached to a bug report. AddScreenShot opens an image picker
 * and skips empty picks and paths already listed, compared without regard to case. It flags each
 * file as within or over the size limit and appends it, while RemoveScreenShot drops one. After
 * each change the add button's visibility is recomputed from the count and a list-changed event is
 * published. The list is reset with DisposeClear on every activation and deactivation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.FeedbackForm;
using LorbeRel.Core.Models.UserFeedback;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.BugReport.Attachments;

public class ScreenshotAttachmentViewModel : Screen
{
    private const int FileSizeLimitMegabytes = 5;
    /// <summary>
    /// Example: with three screenshots the add button stays visible, the fourth hides it, and
    /// removing one shows it again; AddScreenShot itself does not check the count.
    /// </summary>
    private const int FileAttachmentLimit = 4;

    private readonly IFileDialogService _openImageDialog;
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// Formatted with the limit as text, so it shows "5MB" for the current constant.
    /// </summary>
    public string FileSizeLimitMessage => TranslationKeys.FileSizeIsRestricted.GetEnumFormattedValue($"{FileSizeLimitMegabytes}MB");

    private ObservableCollection<Screenshot> _screenshots = new ObservableCollection<Screenshot>();

    public ObservableCollection<Screenshot> Screenshots
    {
        get => _screenshots;
        internal set
        {
            // object.Equals compares these collections by reference, so assigning the same
            // instance raises no change notification.
            if (object.Equals(_screenshots, value))
            {
                return;
            }

            _screenshots = value;
            NotifyOfPropertyChange(nameof(Screenshots));
        }
    }

    public ScreenshotAttachmentViewModel(IFileDialogService openImageDialog, IEventFacade eventFacade)
    {
        _openImageDialog = openImageDialog;
        _eventFacade = eventFacade;
        // Visible from the start, before any activation has counted the list.
        AddScreenShotButtonVisible = true;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        Screenshots.DisposeClear();
        UpdateAddScreenShotButtonVisibility();
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        Screenshots.DisposeClear();
        base.OnDeactivateAsync(close, cancellationToken);
        return Task.CompletedTask;
    }

    private bool _isSending;

    public bool IsSending
    {
        get => _isSending;
        set
        {
            if (_isSending == value)
            {
                return;
            }

            _isSending = value;
            NotifyOfPropertyChange(nameof(IsSending));
        }
    }

    private bool _addScreenShotButtonVisible;

    public bool AddScreenShotButtonVisible
    {
        get => _addScreenShotButtonVisible;
        set
        {
            if (_addScreenShotButtonVisible == value)
            {
                return;
            }

            _addScreenShotButtonVisible = value;
            NotifyOfPropertyChange(nameof(AddScreenShotButtonVisible));
        }
    }

    public void RemoveScreenShot(Screenshot screenshot)
    {
        // Interaction events are sent without awaiting and before the list changes.
        _eventFacade.Publish(new RemoveScreenshotClicked()).SafeIgnore();
        Screenshots.Remove(screenshot);
        UpdateAddScreenShotButtonVisibility();
        ScreenshotListChanged();
    }

    public void AddScreenShot()
    {
        _eventFacade.Publish(new AddScreenshotClicked()).SafeIgnore();
        var filePath = _openImageDialog.GetFile(".png", "Image files (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png");
        // A null or empty path means the picker returned nothing, so nothing is added and no
        // list-changed event is sent.
        if (!string.IsNullOrEmpty(filePath) && !IsFileInScreenshots(filePath))
        {
            var newScreenshot = new Screenshot(filePath);
            // Oversized files are still added and only marked with IsCorrectSize false; the bound
            // is FileSizeLimitMegabytes converted to bytes.
            newScreenshot.IsCorrectSize = newScreenshot.Size <= NumericExtensions.MegabytesToBytes(FileSizeLimitMegabytes);
            Screenshots.Add(newScreenshot);
            UpdateAddScreenShotButtonVisibility();
            ScreenshotListChanged();
        }
    }

    private bool IsFileInScreenshots(string path) => Screenshots.Any(s => s.Path.Equals(path, StringComparison.InvariantCultureIgnoreCase));

    private void UpdateAddScreenShotButtonVisibility() => AddScreenShotButtonVisible = Screenshots.Count < FileAttachmentLimit;

    private void ScreenshotListChanged() => _eventFacade.Publish(new ScreenshotListChanged()).SafeIgnore();
}
