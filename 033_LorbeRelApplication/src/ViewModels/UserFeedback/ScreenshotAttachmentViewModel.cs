/*
 * Keeps the list of screenshot files picked for a feedback report, limited to five files and
 * checked against a five-megabyte size limit per file. Each add or remove updates whether the add
 * button is visible and publishes ScreenshotListChanged, which lets the owning form validate
 * again. The list is emptied on both activation and deactivation, so screenshots never carry over
 * from one opening of the form to the next.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.FeedbackForm;
using LorbeRel.Core.Models.UserFeedback;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.UserFeedback;

public class ScreenshotAttachmentViewModel : Screen
{
    /// <summary>
    /// Per-file limit in megabytes; it is converted to bytes for the size check and shown in
    /// FileSizeLimitMessage as "5MB".
    /// </summary>
    private const int FileSizeLimitMegabytes = 5;
    /// <summary>
    /// Maximum number of attachments; once this count is reached, the add button is hidden.
    /// </summary>
    private const int FileAttachmentLimit = 5;
    private readonly IFileDialogService _openImageDialog;
    private readonly IEventFacade _eventFacade;
    private bool _isSending;
    private bool _addScreenShotButtonVisible;

    public string FileSizeLimitMessage => TranslationKeys.CollectScreenshot_FileSizeLimitMessage.GetValue($"{FileSizeLimitMegabytes}MB");
    public ObservableCollection<Screenshot> Screenshots { get; } = new();

    public ScreenshotAttachmentViewModel(
        IFileDialogService openImageDialog,
        IEventFacade eventFacade)
    {
        _openImageDialog = openImageDialog;
        _eventFacade = eventFacade;
        AddScreenShotButtonVisible = true;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Clears anything left from an earlier session before the visibility is worked out.
        Screenshots.DisposeClear();
        UpdateAddScreenShotButtonVisibility();
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        Screenshots.DisposeClear();
        base.OnDeactivateAsync(close, cancellationToken);
        return Task.CompletedTask;
    }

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
            NotifyOfPropertyChange();
        }
    }
    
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
            NotifyOfPropertyChange();
        } 
    }

    public void RemoveScreenShot(Screenshot screenShot)
    {
        Screenshots.Remove(screenShot);
        UpdateAddScreenShotButtonVisibility();
        ScreenshotListChanged();
    }

    public void AddScreenShot()
    {
        _eventFacade.Publish<AddScreenshotClicked>().SafeIgnore();
        var result = _openImageDialog.GetFile(".png", "Image files (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png");

        // A null or empty result, as when the dialog is cancelled, adds nothing and publishes
        // nothing.
        if (!string.IsNullOrEmpty(result))
        {
            var addedScreenShot = new Screenshot(result);
            // A file over the limit is still added but marked with IsCorrectSize false, and the
            // owning form then treats the screenshots as invalid.
            addedScreenShot.IsCorrectSize = addedScreenShot.Size <= NumericExtensions.MegabytesToBytes(FileSizeLimitMegabytes);
            Screenshots.Add(addedScreenShot);
            UpdateAddScreenShotButtonVisibility();
            ScreenshotListChanged();
        }
    }

    private void UpdateAddScreenShotButtonVisibility()
    {
        // Example: four screenshots keep the button visible; adding a fifth makes the count 5 and
        // hides it; removing one shows it again.
        AddScreenShotButtonVisible = Screenshots.Count < FileAttachmentLimit;
    }

    private void ScreenshotListChanged()
    {
        _eventFacade.Publish<ScreenshotListChanged>().SafeIgnore();
    }
}
