using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.Connection.States
{
    /// <summary>
    /// Interaction logic for AutoConnectingToStandardView.xaml
    /// </summary>
    public partial class AutoConnectingToStandardView : UserControl
    {
        /// <summary>
        /// The view of AutoConnectingToStandardViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AutoConnectingToStandardView()
        {
            InitializeComponent();
        }
    }
}
