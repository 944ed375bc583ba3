using System.Windows.Controls;

namespace LorbeRel.Views.UcpDarkWebMonitor
{
    /// <summary>
    /// The view of UnsubscribedViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class UnsubscribedView : UserControl
    {
        public UnsubscribedView()
        {
            InitializeComponent();
        }
    }
}
