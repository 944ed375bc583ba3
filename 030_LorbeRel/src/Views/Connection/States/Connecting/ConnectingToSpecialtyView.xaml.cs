using System.Windows.Controls;

namespace LorbeRel.Views.Connection.States.Connecting
{
    /// <summary>
    /// Interaction logic for ConnectingToSpecialtyView.xaml
    /// </summary>
    public partial class ConnectingToSpecialtyView : UserControl
    {
        /// <summary>
        /// The view of ConnectingToSpecialtyViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ConnectingToSpecialtyView()
        {
            InitializeComponent();
        }
    }
}
