using System.Windows.Controls;

namespace LorbeRel.Views.Settings.SplitTunneling
{
    /// <summary>
    /// Interaction logic for SplitTunnelingSettingsView.xaml
    /// </summary>
    public partial class SplitTunnelingSettingsView : UserControl
    {
        /// <summary>
        /// The view of SplitTunnelingSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SplitTunnelingSettingsView()
        {
            InitializeComponent();
        }
    }
}
