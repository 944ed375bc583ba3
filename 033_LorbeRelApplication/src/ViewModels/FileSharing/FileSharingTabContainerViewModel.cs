/*
 * Hosts the file sharing tabs, one for a new transfer and one for history, in a conductor where
 * one tab is active at a time. Incoming messages switch to the matching tab, and
 * NotifyUserJourneyAction logs which tab is showing.
 */
using Caliburn.Micro;
using LocalMessages = LorbeRel.Application.ViewModels.FileSharing.Messages;
using CoreMessages = LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.FileSharing.Messages;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;

namespace LorbeRel.Application.ViewModels.FileSharing
{
    public class FileSharingTabContainerViewModel : Conductor<Screen>.Collection.OneActive,
        IUiEventHandler<LocalMessages.ShowFileSharingHistory>,
        ISubscribedUiEventHandler<CoreMessages.ShowFileSharingNewTransferWindow>
    {
        private readonly FileSharingHistoryViewModel _historyViewModel;
        private readonly FileSharingNewTransferViewModel _newTransferViewModel;
        private readonly ILogger<FileSharingTabContainerViewModel> _logger;

        public FileSharingTabContainerViewModel(FileSharingNewTransferViewModel newTransferViewModel,
            FileSharingHistoryViewModel historyViewModel,
            ILogger<FileSharingTabContainerViewModel> logger)
        {
            _historyViewModel = historyViewModel;
            _newTransferViewModel = newTransferViewModel;
            _logger = logger;
            // Passes the new-transfer view model to the EnableActiveItemSynchronization extension.
            this.EnableActiveItemSynchronization(newTransferViewModel);
        }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The order of this array sets the tab order: new transfer first, history second.
            Items.AddRange(new Screen[] {_newTransferViewModel, _historyViewModel});
            return base.OnInitializeAsync(cancellationToken);
        }

        public Task Handle(ShowFileSharingHistory notification, CancellationToken cancellationToken)
        {
            return ActivateItemAsync(_historyViewModel, cancellationToken);
        }

        public Task Handle(CoreMessages.ShowFileSharingNewTransferWindow notification,
            CancellationToken cancellationToken)
        {
            return ActivateItemAsync(_newTransferViewModel, cancellationToken);
        }

        public void NotifyUserJourneyAction()
        {
            // Nothing is logged while the container itself is not active.
            if (!IsActive)
            {
                return;
            }

            // Only these two tab types are logged; any other active item logs nothing.
            switch (ActiveItem)
            {
                case FileSharingNewTransferViewModel:
                    _logger.LogUserJourneyEvent("FileSharingNewTransferTabClicked");
                    break;
                case FileSharingHistoryViewModel:
                    _logger.LogUserJourneyEvent("FileSharingHistoryTabClicked");
                    break;
            }
        }
    }
}
