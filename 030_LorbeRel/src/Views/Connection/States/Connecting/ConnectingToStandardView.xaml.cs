using System.Windows.Controls;

namespace LorbeRel.Views.Connection.States.Connecting
{
    /// <summary>
    /// Interaction logic for ConnectingToStandardView.xaml
    /// </summary>
    public partial class ConnectingToStandardView : UserControl
    {
        /// <summary>
        /// The view of ConnectingToStandardViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ConnectingToStandardView()
        {
            InitializeComponent();
        }
    }
}
