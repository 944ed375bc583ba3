using System.Windows.Controls;

namespace LorbeRel.Views.Status
{
    /// <summary>
    /// The view of ConnectingStatusViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ConnectingStatusView : UserControl
    {
        public ConnectingStatusView()
        {
            InitializeComponent();
        }
    }
}
