using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel
{
    /// <summary>
    /// Interaction logic for DedicatedIpServerPopupView.xaml
    /// </summary>
    public partial class DedicatedIpServerPopupView : UserControl
    {
        /// <summary>
        /// The view of DedicatedIpServerPopupViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public DedicatedIpServerPopupView()
        {
            InitializeComponent();
        }
    }
}
