using System.Windows.Controls;

namespace LorbeRel.Views.Status
{
    /// <summary>
    /// The view of InactiveStatusViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class InactiveStatusView : UserControl
    {
        public InactiveStatusView()
        {
            InitializeComponent();
        }
    }
}
