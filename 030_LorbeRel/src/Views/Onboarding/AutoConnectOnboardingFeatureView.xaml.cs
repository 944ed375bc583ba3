/*
 * Code-behind whose four click handlers each send one fixed AutoConnectType to the view model's
 * AutoConnectTypeChanged and await it. The types are All, Wifi, Ethernet and MobileNetwork. The
 * view itself keeps no choice.
 */
using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.Onboarding;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Views.Onboarding
{
    /// <summary>
    /// The view of AutoConnectOnboardingFeatureViewModel; bound by Caliburn.Micro convention. Each box hands its
    /// auto-connect type to the model, which sets the values.
    /// </summary>
    public partial class AutoConnectOnboardingFeatureView : UserControl
    {
        public AutoConnectOnboardingFeatureView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler is async void, as WPF events require, so any failure is rethrown on the
        /// dispatcher.
        /// </summary>
        private async void All_Click(object sender, RoutedEventArgs e)
        {
            await ((AutoConnectOnboardingFeatureViewModel)DataContext).AutoConnectTypeChanged(AutoConnectType.All);
        }

        private async void Wifi_Click(object sender, RoutedEventArgs e)
        {
            await ((AutoConnectOnboardingFeatureViewModel)DataContext).AutoConnectTypeChanged(AutoConnectType.Wifi);
        }

        private async void Ethernet_Click(object sender, RoutedEventArgs e)
        {
            await ((AutoConnectOnboardingFeatureViewModel)DataContext).AutoConnectTypeChanged(AutoConnectType.Ethernet);
        }

        /// <summary>
        /// The fourth option here is MobileNetwork, not Cellular.
        /// </summary>
        private async void MobileNetwork_Click(object sender, RoutedEventArgs e)
        {
            await ((AutoConnectOnboardingFeatureViewModel)DataContext).AutoConnectTypeChanged(AutoConnectType.MobileNetwork);
        }
    }
}
