using System.Windows.Controls;

namespace LorbeRel.Views.Settings.KillSwitch
{
    /// <summary>
    /// Interaction logic for InternetKillSwitchSettingsView.xaml
    /// </summary>
    public partial class InternetKillSwitchSettingsView : UserControl
    {
        /// <summary>
        /// The view of InternetKillSwitchSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public InternetKillSwitchSettingsView()
        {
            InitializeComponent();
        }
    }
}
