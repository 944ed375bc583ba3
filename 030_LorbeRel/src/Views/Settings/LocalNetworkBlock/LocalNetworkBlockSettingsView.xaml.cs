using System.Windows.Controls;

namespace LorbeRel.Views.Settings.LocalNetworkBlock
{
    /// <summary>
    /// Interaction logic for LocalNetworkBlockSettingsView.xaml
    /// </summary>
    public partial class LocalNetworkBlockSettingsView : UserControl
    {
        /// <summary>
        /// The view of LocalNetworkBlockSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public LocalNetworkBlockSettingsView()
        {
            InitializeComponent();
        }
    }
}
