using System.Windows.Controls;

namespace LorbeRel.Views.Settings.SplitTunneling
{
    /// <summary>
    /// Interaction logic for SplitTunnelingView.xaml
    /// </summary>
    public partial class SplitTunnelingView : UserControl
    {
        /// <summary>
        /// The view of SplitTunnelingViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SplitTunnelingView()
        {
            InitializeComponent();
        }
    }
}
