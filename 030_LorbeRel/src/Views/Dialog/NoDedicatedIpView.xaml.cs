using System.Windows.Controls;

namespace LorbeRel.Views.Dialog
{
    /// <summary>
    /// Interaction logic for NoDedicatedIpView.xaml
    /// </summary>
    public partial class NoDedicatedIpView : UserControl
    {
        /// <summary>
        /// The view of NoDedicatedIpViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public NoDedicatedIpView()
        {
            InitializeComponent();
        }
    }
}
