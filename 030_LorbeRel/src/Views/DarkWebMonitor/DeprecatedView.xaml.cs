using System.Windows.Controls;

namespace LorbeRel.Views.DarkWebMonitor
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
