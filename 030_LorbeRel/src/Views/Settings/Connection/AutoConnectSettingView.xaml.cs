using System;
using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.Settings.Connection;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Views.Settings.Connection
{
    /// <summary>
    /// Interaction logic for AutoConnectSettingView.xaml
    /// </summary>
    public partial class AutoConnectSettingView : UserControl
    {
        /// <summary>
        /// The view of AutoConnectSettingViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AutoConnectSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each box stores its own auto-connect type (its Tag); the view model reads the stored
        /// types back into the boxes.
        /// </summary>
        private async void OnAutoConnectTypeClick(object sender, RoutedEventArgs e)
        {
            var type = Enum.Parse<AutoConnectType>((string)((FrameworkElement)sender).Tag);
            await ((AutoConnectSettingViewModel)DataContext).AutoConnectTypeChanged(type);
        }
    }
}
