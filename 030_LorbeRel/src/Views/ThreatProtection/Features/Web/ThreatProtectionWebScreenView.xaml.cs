using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.Web;

namespace LorbeRel.Views.ThreatProtection.Features.Web
{
    /// <summary>
    /// Interaction logic for ThreatProtectionWebScreenView.xaml
    /// </summary>
    public partial class ThreatProtectionWebScreenView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionWebScreenViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionWebScreenView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The box shows the screen's IsProtectionEnabled; its click turns the feature off when it is on, on otherwise.
        /// </summary>
        private async void ProtectionClicked(object sender, RoutedEventArgs e)
        {
            var screen = (ThreatProtectionWebScreenViewModel)DataContext;
            await (screen.IsProtectionEnabled ? screen.TurnOff() : screen.TurnOn());
        }
    }
}
