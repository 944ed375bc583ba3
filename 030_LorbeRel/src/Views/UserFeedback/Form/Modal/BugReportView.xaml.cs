using System.Windows.Controls;

namespace LorbeRel.Views.UserFeedback.Form.Modal
{
    /// <summary>
    /// The view of BugReportViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class BugReportView : UserControl
    {
        public BugReportView()
        {
            InitializeComponent();
        }
    }
}
