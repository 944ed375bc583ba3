using System.Windows.Controls;

namespace LorbeRel.Views.Settings
{
    /// <summary>
    /// The view of OtherAppsSettingsViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class OtherAppsSettingsView : UserControl
    {
        public OtherAppsSettingsView()
        {
            InitializeComponent();
        }
    }
}
