using System.Windows.Controls;

namespace LorbeRel.Views.Connection.States.Connected
{
    /// <summary>
    /// Interaction logic for ConnectedToStandardView.xaml
    /// </summary>
    public partial class ConnectedToStandardView : UserControl
    {
        /// <summary>
        /// The view of ConnectedToStandardViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ConnectedToStandardView()
        {
            InitializeComponent();
        }
    }
}
