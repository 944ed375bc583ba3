using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.BugReport;

namespace LorbeRel.Views.BugReport
{
    /// <summary>
    /// The view of BugReportContainerViewModel; bound by Caliburn.Micro convention. The accent button shows
    /// the model's Text and runs the action its Message names.
    /// </summary>
    public partial class BugReportContainerView : UserControl
    {
        public BugReportContainerView()
        {
            InitializeComponent();
        }

        private async void AccentButton_Click(object sender, RoutedEventArgs e)
        {
            var model = (BugReportContainerViewModel)DataContext;
            await (Task)model.GetType().GetMethod(model.Message)!.Invoke(model, null)!;
        }
    }
}
