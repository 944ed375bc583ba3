using System.Windows.Controls;

namespace LorbeRel.Views.Settings.KillSwitch
{
    /// <summary>
    /// Interaction logic for AppKillSwitchSettingsView.xaml
    /// </summary>
    public partial class AppKillSwitchSettingsView : UserControl
    {
        /// <summary>
        /// The view of AppKillSwitchSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AppKillSwitchSettingsView()
        {
            InitializeComponent();
        }
    }
}
