using System.Windows.Controls;

namespace LorbeRel.Views.Settings.General
{
    /// <summary>
    /// Interaction logic for GeneralSettingsView.xaml
    /// </summary>
    public partial class GeneralSettingsView : UserControl
    {
        /// <summary>
        /// The view of GeneralSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public GeneralSettingsView()
        {
            InitializeComponent();
        }
    }
}
