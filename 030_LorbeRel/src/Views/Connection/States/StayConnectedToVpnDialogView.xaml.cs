using System.Windows.Controls;

namespace LorbeRel.Views.Connection.States
{
    /// <summary>
    /// Interaction logic for StayConnectedToVpnDialogView.xaml
    /// </summary>
    public partial class StayConnectedToVpnDialogView : UserControl
    {
        /// <summary>
        /// The view of StayConnectedToVpnDialogViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public StayConnectedToVpnDialogView()
        {
            InitializeComponent();
        }
    }
}
