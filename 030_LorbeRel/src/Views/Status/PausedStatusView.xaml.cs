using System.Windows.Controls;

namespace LorbeRel.Views.Status
{
    /// <summary>
    /// The view of PausedStatusViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class PausedStatusView : UserControl
    {
        public PausedStatusView()
        {
            InitializeComponent();
        }
    }
}
