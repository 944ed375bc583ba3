using System.Windows.Controls;

namespace LorbeRel.Views.Settings.AllowIncomingConnectionsBlock
{
    /// <summary>
    /// Interaction logic for AllowIncomingConnectionView.xaml
    /// </summary>
    public partial class AllowIncomingConnectionView : UserControl
    {
        /// <summary>
        /// The view of AllowIncomingConnectionViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AllowIncomingConnectionView()
        {
            InitializeComponent();
        }
    }
}
