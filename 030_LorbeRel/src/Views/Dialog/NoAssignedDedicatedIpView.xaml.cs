using System.Windows.Controls;

namespace LorbeRel.Views.Dialog
{
    /// <summary>
    /// Interaction logic for NoAssignedDedicatedIpView.xaml
    /// </summary>
    public partial class NoAssignedDedicatedIpView : UserControl
    {
        /// <summary>
        /// The view of NoAssignedDedicatedIpViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public NoAssignedDedicatedIpView()
        {
            InitializeComponent();
        }
    }
}
