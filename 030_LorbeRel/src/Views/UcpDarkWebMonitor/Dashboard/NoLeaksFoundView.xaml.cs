using System.Windows.Controls;

namespace LorbeRel.Views.UcpDarkWebMonitor.Dashboard
{
    /// <summary>
    /// The view of NoLeaksFoundViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class NoLeaksFoundView : UserControl
    {
        public NoLeaksFoundView()
        {
            InitializeComponent();
        }
    }
}
