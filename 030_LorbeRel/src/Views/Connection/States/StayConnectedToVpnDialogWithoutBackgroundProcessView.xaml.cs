using System.Windows.Controls;

namespace LorbeRel.Views.Connection.States
{
    /// <summary>
    /// Interaction logic for StayConnectedToVpnDialogWithoutBackgroundProcessView.xaml
    /// </summary>
    public partial class StayConnectedToVpnDialogWithoutBackgroundProcessView : UserControl
    {
        /// <summary>
        /// The view of StayConnectedToVpnDialogWithoutBackgroundProcessViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public StayConnectedToVpnDialogWithoutBackgroundProcessView()
        {
            InitializeComponent();
        }
    }
}
