/*
 * Tray balloon view that re-raises its view model's close request as its own CloseRequested event,
 * with itself as sender, so the hosting tray icon can close the balloon.
 */
using System;
using System.Windows;
using LorbeRel.Application.Core.ViewModels.Tray;
using ObteMex.Tray;

namespace LorbeRel.Views.Expiration
{
    /// <summary>
    /// ExpiredMembershipTrayNotificationView.xaml interaction logic
    /// </summary>
    public partial class ExpiredMembershipTrayNotificationView : TrayMessageWindow
    {
        public event EventHandler CloseRequested;

        public ExpiredMembershipTrayNotificationView()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }

        /// <summary>
        /// DataContext must already hold a TrayPopupViewModelBase when Loaded fires. Detaching
        /// afterwards keeps a single subscription if Loaded fires again.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ((TrayPopupViewModelBase)DataContext).CloseRequested += RaiseCloseRequested;

            Loaded -= OnLoaded;
        }

        private void RaiseCloseRequested(object sender, EventArgs e)
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
