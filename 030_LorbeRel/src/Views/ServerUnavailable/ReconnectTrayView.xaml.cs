/*
 * Tray balloon view that re-raises the reconnect view model's close request as its own
 * CloseRequested event, with itself as sender, so the hosting tray icon can close the balloon.
 */
using System;
using System.Windows;
using LorbeRel.Application.Core.ViewModels.ServerUnavailable;
using LorbeRel.Application.Core.ViewModels.Tray;
using ObteMex.Tray;

namespace LorbeRel.Views.ServerUnavailable
{
    /// <summary>
    /// ReconnectTrayView.xaml interaction logic
    /// </summary>
    public partial class ReconnectTrayView : TrayMessageWindow
    {
        public event EventHandler CloseRequested;

        public ReconnectTrayView()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }

        /// <summary>
        /// Casts to the concrete ReconnectTrayViewModel, so any other DataContext throws.
        /// Unsubscribing avoids duplicate handlers if Loaded repeats.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ((ReconnectTrayViewModel) DataContext).CloseRequested += RaiseCloseRequested;

            Loaded -= OnLoaded;
        }

        private void RaiseCloseRequested(object sender, EventArgs e)
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
