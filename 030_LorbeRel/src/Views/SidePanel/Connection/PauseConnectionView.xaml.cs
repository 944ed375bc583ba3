using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel.Connection
{
    /// <summary>
    /// Interaction logic for PauseConnectionView.xaml
    /// </summary>
    public partial class PauseConnectionView : UserControl
    {
        /// <summary>
        /// The view of PauseConnectionViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public PauseConnectionView()
        {
            InitializeComponent();
        }
    }
}
