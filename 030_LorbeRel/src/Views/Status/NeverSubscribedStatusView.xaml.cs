using System.Windows.Controls;

namespace LorbeRel.Views.Status
{
    /// <summary>
    /// The view of NeverSubscribedStatusViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class NeverSubscribedStatusView : UserControl
    {
        public NeverSubscribedStatusView()
        {
            InitializeComponent();
        }
    }
}
