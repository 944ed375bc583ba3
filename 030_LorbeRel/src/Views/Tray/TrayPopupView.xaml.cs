/*
 * Content control for the tray icon's main popup. It re-raises its TrayPopupViewModel's close
 * request as CloseRequested, which TrayIconView wires to closing the popup.
 */
using System;
using System.Windows;
using LorbeRel.Application.Core.ViewModels.Tray;
using ObteMex.Panels;

namespace LorbeRel.Views.Tray
{
    /// <summary>
    /// Interaction logic for TrayPopupView.xaml
    /// </summary>
    public partial class TrayPopupView : FlatWindowContentControl
    {
        public event EventHandler CloseRequested;

        public TrayPopupView()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ((LorbeRel.Application.ViewModels.Tray.TrayPopupViewModel) DataContext).CloseRequested += RaiseCloseRequested;

            Loaded -= OnLoaded;
        }

        private void RaiseCloseRequested(object sender, EventArgs e)
        {
            // Forwards the original sender and args, so handlers see the view model, not this
            // view, as sender.
            CloseRequested?.Invoke(sender, e);
        }
    }
}
