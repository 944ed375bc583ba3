namespace LorbeRel.Application.UIServices.Meshnet.FileShare
{
    using System.Threading;
    using System.Threading.Tasks;
    using BrareVan.Communication.InProcess;
    using LorbeRel.Application.UIServices.Navigation.Dialog;
    using LorbeRel.Application.ViewModels.FileSharing;
    using LorbeRel.Application.ViewModels.FileSharing.Messages;

    /// <summary>
    /// Opens the review dialog of a device's pending incoming transfers when a file-sharing
    /// notification asks for it (after the shell and the history tab are shown).
    /// </summary>
    public class FileSharingDialogHandler : IUiEventHandler<ShowFileSharingDialog>
    {
        private readonly IDialogService _dialogService;
        private readonly FileSharingReviewViewModel _reviewViewModel;

        public FileSharingDialogHandler(IDialogService dialogService, FileSharingReviewViewModel reviewViewModel)
        {
            _dialogService = dialogService;
            _reviewViewModel = reviewViewModel;
        }

        /// <summary>
        /// The review screen reads its device on activation, so the IP is set before it is shown.
        /// </summary>
        public async Task Handle(ShowFileSharingDialog message, CancellationToken cancellationToken)
        {
            _reviewViewModel.DeviceIp = message.DeviceIp;
            await _dialogService.ShowDialog(_reviewViewModel);
        }
    }
}
