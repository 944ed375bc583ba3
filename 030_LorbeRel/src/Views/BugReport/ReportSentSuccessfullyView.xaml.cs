using System.Windows.Controls;

namespace LorbeRel.Views.BugReport
{
    /// <summary>
    /// The view of ReportSentSuccessfullyViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ReportSentSuccessfullyView : UserControl
    {
        public ReportSentSuccessfullyView()
        {
            InitializeComponent();
        }
    }
}
