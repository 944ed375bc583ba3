using System.Windows.Controls;

namespace LorbeRel.Views.Connection.States.Connected
{
    /// <summary>
    /// Interaction logic for AutoConnectedToSpecialtyView.xaml
    /// </summary>
    public partial class AutoConnectedToSpecialtyView : UserControl
    {
        /// <summary>
        /// The view of AutoConnectedToSpecialtyViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AutoConnectedToSpecialtyView()
        {
            InitializeComponent();
        }
    }
}
