using System.Windows.Controls;

namespace LorbeRel.Views.Connection.States.Connecting
{
    /// <summary>
    /// Interaction logic for AutoConnectingToSpecialtyView.xaml
    /// </summary>
    public partial class AutoConnectingToSpecialtyView : UserControl
    {
        /// <summary>
        /// The view of AutoConnectingToSpecialtyViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AutoConnectingToSpecialtyView()
        {
            InitializeComponent();
        }
    }
}
