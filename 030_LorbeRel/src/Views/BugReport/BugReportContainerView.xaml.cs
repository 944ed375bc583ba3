using System.Windows.Controls;

namespace LorbeRel.Views.BugReport
{
    /// <summary>
    /// The view of BugReportContainerViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class BugReportContainerView : UserControl
    {
        public BugReportContainerView()
        {
            InitializeComponent();
        }
    }
}
