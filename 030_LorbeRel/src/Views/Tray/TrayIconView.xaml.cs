/*
 * Taskbar icon that takes its view model from Caliburn.Micro's locator. Once loaded, it shows an
 * info balloon for each notification that view model raises, opens the app when a balloon is
 * clicked, and attaches the main tray popup. BootstrapView pairs every popup or custom-balloon
 * view with its view model, setting DataContext before the view loads so the views' Loaded
 * handlers can subscribe to close requests. Those close events route to ClosePopup or
 * CloseBalloon, and toast balloons also report shown and closed notifications to a sink.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Caliburn.Micro;
using Hardcodet.Wpf.TaskbarNotification;
using LorbeRel.Application.Core.Services.Application;
using LorbeRel.Application.Services.ToastNotifications;
using LorbeRel.Application.Core.ViewModels.Expiration;
using LorbeRel.Application.Core.ViewModels.ServerUnavailable;
using LorbeRel.Application.Core.ViewModels.ToastNotifications;
using LorbeRel.Application.Core.ViewModels.Tray;
using LorbeRel.Application.ViewModels.Tray;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Tray;
using LorbeRel.Views.Expiration;
using LorbeRel.Views.ServerUnavailable;
using LorbeRel.Views.ToastNotifications;

namespace LorbeRel.Views.Tray
{
    /// <summary>
    /// Interaction logic for TrayIconView.xaml
    /// </summary>
    public partial class TrayIconView : TaskbarIcon
    {
        public TrayIconView()
        {
            // Set before InitializeComponent so XAML bindings resolve against the located view
            // model from the start.
            DataContext = ViewModelLocator.LocateForView(this);

            InitializeComponent();

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The located view model must be a TrayIconViewModel, or this cast throws.
            var viewModel = (TrayIconViewModel) DataContext;

            viewModel.TrayNotificationRequested += ShowBalloon;
            // The current tray view model raises no expiration, reconnect, popup-close or toast
            // events: the current generation sends those as notifications (e.g. 011's
            // ServerUnavailableHandler), which reach the tray through TrayNotificationRequested.
            //viewModel.ExpirationPopupRequested += OnExpirationPopupRequested;
            //viewModel.ReconnectPopupRequested += OnReconnectPopupRequested;
            //viewModel.PopupCloseRequested += CloseBalloon;
            //viewModel.TrayToastNotificationRequested += OnTrayToastNotificationRequested;

            TrayBalloonTipClicked += (s, _) => viewModel.OpenApp();

            // Both CloseClicked and the relayed view-model close request hide the popup.
            var trayPopupView = new TrayPopupView();
            trayPopupView.CloseClicked += ClosePopup;
            trayPopupView.CloseRequested += ClosePopup;
            TrayPopup = BootstrapView(trayPopupView, IoC.Get<TrayPopupViewModel>());

            // Unsubscribed so a repeated Loaded neither stacks duplicate handlers nor rebuilds the
            // popup.
            Loaded -= OnLoaded;
        }

        private void ShowBalloon(object sender, TrayNotificationEventArgs e)
        {
            ShowBalloonTip(e.Notification.Title, e.Notification.Content, BalloonIcon.Info);
        }

        private void CloseBalloon(object sender, EventArgs e)
        {
            CloseBalloon();
        }

        private void OnExpirationPopupRequested(object sender, EventArgs e)
        {
            var trayView = new ExpiredMembershipTrayNotificationView();
            trayView.CloseClicked += CloseBalloon;
            trayView.CloseRequested += CloseBalloon;
            var viewModel = new ExpiredMembershipTrayNotificationViewModel(
                IoC.Get<IEventFacade>(),
                IoC.Get<IMessagingBus>());
            var view = BootstrapView(trayView, viewModel);

            // A null timeout leaves the custom balloon open until a close event calls
            // CloseBalloon.
            ShowCustomBalloon(
                view,
                PopupAnimation.Fade,
                null);
        }

        private void OnReconnectPopupRequested(object sender, IServerGroup recommendedGroup)
        {
            var trayView = new ReconnectTrayView();
            trayView.CloseClicked += CloseBalloon;
            trayView.CloseRequested += CloseBalloon;
            var viewModel = new ReconnectTrayViewModel(
                IoC.Get<IEventFacade>(),
                recommendedGroup,
                IoC.Get<IAppSettingsManager>(),
                IoC.Get<IMessagingBus>(),
                IoC.Get<IServerPicker>(),
                IoC.Get<Core.Interfaces.UiStates.IUiVpnConnection>());
            var view = BootstrapView(trayView, viewModel);

            ShowCustomBalloon(
                view,
                PopupAnimation.Fade,
                null);
        }

        private void ClosePopup(object sender, EventArgs e)
        {
            // TrayPopupResolved is the popup hosting TrayPopup; clearing IsOpen hides it without
            // discarding the view.
            TrayPopupResolved.IsOpen = false;
        }

        private void OnTrayToastNotificationRequested(object sender, TrayNotificationEventArgs e)
        {
            var trayView = new NotificationPopupView();
            var notificationViewModel = new NotificationPopupViewModel(e.Notification, IoC.Get<ToastArgsInitializeStrategy>());

            trayView.CloseClicked += CloseBalloon;
            trayView.CloseRequested += (send, evnt) =>
            {
                // Skips the closed report when the view model is closing after an interaction, so
                // a notification the user already acted on is not also reported as closed.
                if (!notificationViewModel.ClosingAfterInteraction)
                {
                    IoC.Get<NotificationInteractedEventsSink>().NotifyAllNotificationClosed(notificationViewModel.Notification);
                }

                CloseBalloon();
            };

            ShowCustomBalloon(
                BootstrapView(trayView, notificationViewModel),
                PopupAnimation.Fade,
                null);

            // Reported once the balloon is shown; the closed report is sent only later, from
            // CloseRequested.
            IoC.Get<NotificationInteractedEventsSink>().NotifyAllNotificationShowed(notificationViewModel.Notification);
        }

        private static UIElement BootstrapView(FrameworkElement view, Screen screen)
        {
            // ActivateAsync is called through the IScreen interface; its task is not awaited, so
            // activation may still be running when the view is returned.
            IScreen viewModel = screen;

            // DataContext is assigned before the view loads, which the views' Loaded casts rely
            // on.
            view.DataContext = viewModel;
            viewModel.ActivateAsync();

            return view;
        }
    }
}
