using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.Files;

namespace LorbeRel.Views.ThreatProtection.Features.Files
{
    /// <summary>
    /// Interaction logic for ThreatProtectionFilesScreenView.xaml
    /// </summary>
    public partial class ThreatProtectionFilesScreenView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionFilesScreenViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionFilesScreenView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The box shows the screen's IsProtectionEnabled; its click turns the feature off when it is on, on otherwise.
        /// </summary>
        private async void ProtectionClicked(object sender, RoutedEventArgs e)
        {
            var screen = (ThreatProtectionFilesScreenViewModel)DataContext;
            await (screen.IsProtectionEnabled ? screen.TurnOff() : screen.TurnOn());
        }
    }
}
