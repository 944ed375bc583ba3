using System.Windows.Controls;

namespace LorbeRel.Views.Status
{
    /// <summary>
    /// The view of DisconnectedStatusViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DisconnectedStatusView : UserControl
    {
        public DisconnectedStatusView()
        {
            InitializeComponent();
        }
    }
}
