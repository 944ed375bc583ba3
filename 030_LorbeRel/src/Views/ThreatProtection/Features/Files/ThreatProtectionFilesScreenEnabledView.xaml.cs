using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.Files;
using LorbeRel.Application.ViewModels.ThreatProtection.Files;

namespace LorbeRel.Views.ThreatProtection.Features.Files
{
    /// <summary>
    /// Interaction logic for ThreatProtectionFilesScreenEnabledView.xaml
    /// </summary>
    public partial class ThreatProtectionFilesScreenEnabledView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionFilesScreenEnabledViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionFilesScreenEnabledView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A file's row in the now-scanning list cancels its scan.
        /// </summary>
        private async void CancelScan_Click(object sender, RoutedEventArgs e) =>
            await ((ThreatProtectionFilesScreenEnabledViewModel)DataContext).CancelScan((FileNowScanningItemModel)((FrameworkElement)sender).DataContext);
    }
}
