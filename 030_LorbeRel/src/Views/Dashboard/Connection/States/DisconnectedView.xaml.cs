using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.Connection.States
{
    /// <summary>
    /// Interaction logic for DisconnectedView.xaml
    /// </summary>
    public partial class DisconnectedView : UserControl
    {
        /// <summary>
        /// The view of DisconnectedViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public DisconnectedView()
        {
            InitializeComponent();
        }
    }
}
