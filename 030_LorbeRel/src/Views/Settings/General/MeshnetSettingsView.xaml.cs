using System.Windows.Controls;

namespace LorbeRel.Views.Settings.General
{
    /// <summary>
    /// Interaction logic for MeshnetSettingsView.xaml
    /// </summary>
    public partial class MeshnetSettingsView : UserControl
    {
        /// <summary>
        /// The view of MeshnetSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetSettingsView()
        {
            InitializeComponent();
        }
    }
}
