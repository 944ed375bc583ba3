using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.Files;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Views.ThreatProtection.Features.Files
{
    /// <summary>
    /// Interaction logic for ThreatProtectionFilesScreenSettingsView.xaml
    /// </summary>
    public partial class ThreatProtectionFilesScreenSettingsView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionFilesScreenSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionFilesScreenSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A category row's box has just set the row's Enabled; the view model sends it on.
        /// </summary>
        private async void CategoryClicked(object sender, RoutedEventArgs e) =>
            await ((ThreatProtectionFilesScreenSettingsViewModel)DataContext).ChangeStatus((ThreatCategory)((FrameworkElement)sender).DataContext);
    }
}
