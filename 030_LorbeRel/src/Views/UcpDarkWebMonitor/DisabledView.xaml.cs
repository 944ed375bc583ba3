using System.Windows.Controls;

namespace LorbeRel.Views.UcpDarkWebMonitor
{
    /// <summary>
    /// The view of DisabledViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DisabledView : UserControl
    {
        public DisabledView()
        {
            InitializeComponent();
        }
    }
}
