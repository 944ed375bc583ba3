using System.Windows.Controls;

namespace LorbeRel.Views.Connection.States.Connected
{
    /// <summary>
    /// Interaction logic for AutoConnectedToStandardView.xaml
    /// </summary>
    public partial class AutoConnectedToStandardView : UserControl
    {
        /// <summary>
        /// The view of AutoConnectedToStandardViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AutoConnectedToStandardView()
        {
            InitializeComponent();
        }
    }
}
