using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.Web;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Views.ThreatProtection.Features.Web
{
    /// <summary>
    /// Interaction logic for ThreatProtectionWebScreenSettingsView.xaml
    /// </summary>
    public partial class ThreatProtectionWebScreenSettingsView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionWebScreenSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionWebScreenSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A category row's box has just set the row's Enabled; the view model sends it on.
        /// </summary>
        private async void CategoryClicked(object sender, RoutedEventArgs e) =>
            await ((ThreatProtectionWebScreenSettingsViewModel)DataContext).ChangeStatus((ThreatCategory)((FrameworkElement)sender).DataContext);
    }
}
