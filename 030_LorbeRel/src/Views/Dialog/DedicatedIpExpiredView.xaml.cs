using System.Windows.Controls;

namespace LorbeRel.Views.Dialog
{
    /// <summary>
    /// Interaction logic for DedicatedIpExpiredView.xaml
    /// </summary>
    public partial class DedicatedIpExpiredView : UserControl
    {
        /// <summary>
        /// The view of DedicatedIpExpiredViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public DedicatedIpExpiredView()
        {
            InitializeComponent();
        }
    }
}
