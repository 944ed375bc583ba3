/*
 * Code-behind whose four click handlers each pass one fixed AutoConnectType to the view model's
 * AutoConnectTypeChanged and await it. The types are All, Wifi, Ethernet and Cellular. The view
 * holds no selection state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.OldOnboarding;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Views.OldOnboarding
{
    /// <summary>
    /// The view of OldAutoConnectOnboardingFeatureViewModel; bound by Caliburn.Micro convention. Each box hands its
    /// auto-connect type to the model, which sets the values.
    /// </summary>
    public partial class OldAutoConnectOnboardingFeatureView : UserControl
    {
        public OldAutoConnectOnboardingFeatureView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext must be this onboarding view model. The handler is async void, so a failure
        /// surfaces on the dispatcher.
        /// </summary>
        private async void All_Click(object sender, RoutedEventArgs e)
        {
            await ((OldAutoConnectOnboardingFeatureViewModel)DataContext).AutoConnectTypeChanged(AutoConnectType.All);
        }

        private async void Wifi_Click(object sender, RoutedEventArgs e)
        {
            await ((OldAutoConnectOnboardingFeatureViewModel)DataContext).AutoConnectTypeChanged(AutoConnectType.Wifi);
        }

        private async void Ethernet_Click(object sender, RoutedEventArgs e)
        {
            await ((OldAutoConnectOnboardingFeatureViewModel)DataContext).AutoConnectTypeChanged(AutoConnectType.Ethernet);
        }

        /// <summary>
        /// The fourth option in this view is Cellular, where the newer onboarding view sends
        /// MobileNetwork.
        /// </summary>
        private async void Cellular_Click(object sender, RoutedEventArgs e)
        {
            await ((OldAutoConnectOnboardingFeatureViewModel)DataContext).AutoConnectTypeChanged(AutoConnectType.Cellular);
        }
    }
}
