/*
 * Passes dialog requests to the dialog service in three forms. Confirmation message boxes forward
 * their properties directly. Typed dialogs resolve a view model from the view's registration and
 * return its Result. View-hosted dialogs wrap a registered view in a decorator and a
 * DialogZoneContentViewModel, then turn the clicked button into a confirmation result. Each Show
 * method awaits the dialog before returning.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using LorbeRel.Application.Commands;
using LorbeRel.Application.UIServices.Navigation.Dialog;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Dialog
{
    public class DialogProvider : IDialogProvider
    {
        private readonly ICommandFactory _commandFactory;
        private readonly IDialogService _dialogService;
        private readonly IViewRegistrationResolver _viewRegistrationResolver;
        private readonly IDispatcher _dispatcher;

        public DialogProvider(
            ICommandFactory commandFactory,
            IDialogService dialogService,
            IViewRegistrationResolver viewRegistrationResolver,
            IDispatcher dispatcher)
        {
            _commandFactory = commandFactory;
            _dialogService = dialogService;
            _viewRegistrationResolver = viewRegistrationResolver;
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Unpacks the properties into separate arguments. YesButton, NoButton and CancelButton
        /// must be non-null, because their Content is read directly.
        /// </summary>
        public Task<ConfirmationDialogResult> ShowMessageBox(BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.DialogProperties options)
        {
            return
                _dialogService.ShowConfirmationDialog(
                    options.Title,
                    options.Message,
                    options.YesButton.Content,
                    options.NoButton.Content,
                    options.CancelButton.Content,
                    options.IsLarge,
                    options.AnalyticsName);
        }

        public Task<ConfirmationDialogWithCheckBoxResult> ShowMessageBoxWithCheckBox(DialogPropertiesWithCheckBox properties)
        {
            return _dialogService.ShowConfirmationDialogWithCheckBox(properties);
        }

        public async Task<TResult> Show<TView, TViewModel, TResult>()
            where TView : Window
            where TViewModel : Screen, IDialog<TResult>
        {
            var viewRegistration = _viewRegistrationResolver.Resolve<TView>();
            // Resolved from the view registration's own service provider. GetRequiredService
            // throws if that provider has no registration for TViewModel.
            var viewModel = viewRegistration.ServiceProvider.GetRequiredService<TViewModel>();

            await _dialogService.ShowDialog(viewModel);
            // Result is read only after ShowDialog completes, so it holds whatever the dialog set
            // while it was open.
            return viewModel.Result;
        }

        public async Task<ConfirmationDialogResult> Show<TView>(BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.DialogProperties properties)
            where TView : FrameworkElement
        {
            var viewDecorator = DialogZoneContentViewFactory.CreateDialogZoneContentView<TView>(_viewRegistrationResolver.Resolve<TView>(), properties);
            var viewModel = new DialogZoneContentViewModel(_commandFactory, viewDecorator, _dispatcher);

            await _dialogService.ShowModal(viewModel);

            // Primary maps to Accept and Secondary to Decline. Closed, any other value, or null
            // maps to Cancel. Null happens when the dialog closed without a button command
            // running.
            return viewModel.ClickedButton switch
            {
                ButtonIndex.Primary => ConfirmationDialogResult.Accept,
                ButtonIndex.Secondary => ConfirmationDialogResult.Decline,
                _ => ConfirmationDialogResult.Cancel,
            };
        }
    }
}
