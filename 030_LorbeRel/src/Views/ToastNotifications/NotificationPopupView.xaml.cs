using System;
using System.Windows;
using LorbeRel.Application.Core.ViewModels.Tray;
using ObteMex.Tray;

namespace LorbeRel.Views.ToastNotifications
{
    /// <summary>
    /// NotificationPopupView.xaml interaction logic: a notification shown as a tray balloon.
    /// </summary>
    public partial class NotificationPopupView : TrayMessageWindow
    {
        /// <summary>
        /// Raised when the view model asks to close, so the tray icon can close the balloon that
        /// hosts this view.
        /// </summary>
        public event EventHandler CloseRequested;

        public NotificationPopupView()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }

        /// <summary>
        /// Subscribes once the DataContext is set by the bootstrap code, then unhooks itself.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ((TrayPopupViewModelBase) DataContext).CloseRequested += RaiseCloseRequested;

            Loaded -= OnLoaded;
        }

        private void RaiseCloseRequested(object sender, EventArgs e)
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
