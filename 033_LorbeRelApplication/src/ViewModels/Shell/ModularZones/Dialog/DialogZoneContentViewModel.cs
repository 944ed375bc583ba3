/*
 * View model for a dialog hosted in a zone. Each of the three button commands records which button
 * was clicked, notifies the decorated view and runs that button's callback. It then consults an
 * optional close callback and closes if the view allows it. The view can also request closing
 * through its RequestClose event, which is subscribed on initialize and removed on deactivate.
 * DialogProvider reads ClickedButton after the modal ends to pick its result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using LorbeRel.Application.Commands;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Dialog
{
    public class DialogZoneContentViewModel : BaseZoneContentViewModel<DialogProperties>
    {
        public DialogProperties Properties => _view.Properties;
        public ICommand PrimaryButtonCommand { get; private init; }
        public ICommand SecondaryButtonCommand { get; private init; }
        public ICommand CancelButtonCommand { get; private init; }

        private readonly DialogZoneViewDecorator _view;

        /// <summary>
        /// Null until a button command runs. It stays null if the dialog closes through
        /// RequestClose.
        /// </summary>
        private ButtonIndex? _clickedButton;

        public ButtonIndex? ClickedButton
        {
            get => _clickedButton;
            private set
            {
                // Skips PropertyChanged when the same button is recorded again.
                if (Equals(_clickedButton, value))
                {
                    return;
                }

                _clickedButton = value;
                NotifyOfPropertyChange(() => ClickedButton);
            }
        }

        public DialogZoneContentViewModel(
            ICommandFactory commandFactory,
            DialogZoneViewDecorator view,
            IDispatcher dispatcher)
            : base(view, dispatcher)
        {
            // The actions read Properties only when they execute, after _view is assigned below.
            PrimaryButtonCommand = commandFactory.Create(nameof(PrimaryButtonCommand), PrimaryAction);
            SecondaryButtonCommand = commandFactory.Create(nameof(SecondaryButtonCommand), SecondaryAction);
            CancelButtonCommand = commandFactory.Create(nameof(CancelButtonCommand), CancelAction);
            _view = view;
        }

        /// <summary>
        /// Cancel reports ButtonIndex.Closed rather than its own index, and DialogProvider maps
        /// that to Cancel.
        /// </summary>
        private async Task CancelAction(CancellationToken arg)
        {
            var dialogArgs = new DialogArgs(ButtonIndex.Closed);

            await Execute(dialogArgs, Properties.CancelButton.Callback, Properties.CloseCallback).ConfigureAwait(false);
        }

        private async Task PrimaryAction(CancellationToken ct)
        {
            var dialogArgs = new DialogArgs(ButtonIndex.Primary);

            await Execute(dialogArgs, Properties.YesButton.Callback, Properties.CloseCallback).ConfigureAwait(false);
        }

        private async Task SecondaryAction(CancellationToken ct)
        {
            var dialogArgs = new DialogArgs(ButtonIndex.Secondary);

            await Execute(dialogArgs, Properties.NoButton.Callback, Properties.CloseCallback).ConfigureAwait(false);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);
            // Paired with the removal in OnDeactivateAsync, so the view's close requests reach
            // this instance only between initialization and deactivation.
            _view.RequestClose += Close;
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            await base.OnDeactivateAsync(close, cancellationToken);
            _view.RequestClose -= Close;
        }

        private Task Close(object sender, EventArgs e)
        {
            return TryCloseAsync();
        }

        private async Task Execute(
            DialogArgs dialogArgs,
            Func<DialogArgs, Task> buttonCallback,
            Func<Task<bool>>? closeCallback)
        {
            // Set first, so the clicked button is recorded even if a later callback throws or
            // closing is vetoed.
            ClickedButton = dialogArgs.ClickedButton;

            await _view.OnInteraction(dialogArgs);

            if (buttonCallback is not null)
            {
                await buttonCallback(dialogArgs);
            }

            // A close callback returning false leaves the dialog open with ClickedButton already
            // set. Without a close callback, the decision falls straight to the view's CanClose.
            if (closeCallback is not null)
            {
                var shouldClose = await closeCallback();
                if (!shouldClose)
                {
                    return;
                }
            }

            // The view gets the last veto. Closing needs both the close callback (if any) and
            // CanClose to agree.
            if (await _view.CanClose(dialogArgs))
            {
                await TryCloseAsync().ConfigureAwait(false);
            }
        }
    }
}
