using System.Windows.Controls;

namespace LorbeRel.Views.UcpDarkWebMonitor
{
    /// <summary>
    /// The view of DeprecatedViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DeprecatedView : UserControl
    {
        public DeprecatedView()
        {
            InitializeComponent();
        }
    }
}
