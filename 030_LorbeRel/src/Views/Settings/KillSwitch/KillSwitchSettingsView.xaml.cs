using System.Windows.Controls;

namespace LorbeRel.Views.Settings.KillSwitch
{
    /// <summary>
    /// Interaction logic for KillSwitchSettingsView.xaml
    /// </summary>
    public partial class KillSwitchSettingsView : UserControl
    {
        /// <summary>
        /// The view of KillSwitchSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public KillSwitchSettingsView()
        {
            InitializeComponent();
        }
    }
}
