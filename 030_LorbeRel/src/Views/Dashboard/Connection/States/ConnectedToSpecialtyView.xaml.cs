using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.Connection.States
{
    /// <summary>
    /// Interaction logic for ConnectedToSpecialtyView.xaml
    /// </summary>
    public partial class ConnectedToSpecialtyView : UserControl
    {
        /// <summary>
        /// The view of ConnectedToSpecialtyViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ConnectedToSpecialtyView()
        {
            InitializeComponent();
        }
    }
}
