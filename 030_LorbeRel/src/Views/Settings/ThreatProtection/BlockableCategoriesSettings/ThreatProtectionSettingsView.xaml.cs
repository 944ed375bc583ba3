using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.BlockableCategoriesSettings;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Views.Settings.ThreatProtection.BlockableCategoriesSettings
{
    /// <summary>
    /// The view of ThreatProtectionSettingsViewModel; bound by Caliburn.Micro convention. Its buttons call the model's
    /// methods that take their row or a cancellation token.
    /// </summary>
    public partial class ThreatProtectionSettingsView : UserControl
    {
        public ThreatProtectionSettingsView()
        {
            InitializeComponent();
        }

        private async void ChangeStatus_Click(object sender, RoutedEventArgs e)
        {
            await ((ThreatProtectionSettingsViewModel)DataContext).ChangeStatus((ThreatCategory)((FrameworkElement)sender).DataContext);
        }
    }
}
