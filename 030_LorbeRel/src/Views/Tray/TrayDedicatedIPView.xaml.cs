using System.Windows.Controls;

namespace LorbeRel.Views.Tray
{
    /// <summary>
    /// Interaction logic for TrayDedicatedIPView.xaml
    /// </summary>
    public partial class TrayDedicatedIPView : UserControl
    {
        /// <summary>
        /// The view of TrayDedicatedIPViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public TrayDedicatedIPView()
        {
            InitializeComponent();
        }
    }
}
