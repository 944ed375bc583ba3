using System.Windows.Controls;

namespace LorbeRel.Views.Settings.KillSwitch
{
    /// <summary>
    /// The view of KillSwitchSettingsContainerViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class KillSwitchSettingsContainerView : UserControl
    {
        public KillSwitchSettingsContainerView()
        {
            InitializeComponent();
        }
    }
}
