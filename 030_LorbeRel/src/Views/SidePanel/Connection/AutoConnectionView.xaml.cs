using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel.Connection
{
    /// <summary>
    /// Interaction logic for AutoConnectionView.xaml
    /// </summary>
    public partial class AutoConnectionView : UserControl
    {
        /// <summary>
        /// The view of AutoConnectionViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AutoConnectionView()
        {
            InitializeComponent();
        }
    }
}
