using System.Windows.Controls;
using LorbeRel.Application.ViewModels.BugReport;
using LorbeRel.Application.ViewModels.BugReport.BugDetails;

namespace LorbeRel.Views.BugReport
{
    /// <summary>
    /// The view of BugReportFormViewModel; bound by Caliburn.Micro convention. Each topic question's text box
    /// stores its answer and tells the form, which validates again.
    /// </summary>
    public partial class BugReportFormView : UserControl
    {
        public BugReportFormView()
        {
            InitializeComponent();
        }

        private void Answer_TextChanged(object sender, TextChangedEventArgs e)
        {
            var box = (TextBox)sender;
            ((TopicSpecificQuestion)box.DataContext).Answer = box.Text;
            ((BugReportFormViewModel)DataContext).OnAnswerChanged();
        }
    }
}
