using System.Windows.Controls;

namespace LorbeRel.Views.Dialog
{
    /// <summary>
    /// Interaction logic for DedicatedServerExpiredView.xaml
    /// </summary>
    public partial class DedicatedServerExpiredView : UserControl
    {
        /// <summary>
        /// The view of DedicatedServerExpiredViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public DedicatedServerExpiredView()
        {
            InitializeComponent();
        }
    }
}
