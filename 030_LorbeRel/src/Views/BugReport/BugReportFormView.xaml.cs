using System.Windows.Controls;

namespace LorbeRel.Views.BugReport
{
    /// <summary>
    /// The view of BugReportFormViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class BugReportFormView : UserControl
    {
        public BugReportFormView()
        {
            InitializeComponent();
        }
    }
}
