using System.Windows;
using System.Windows.Controls;

namespace LorbeRel.Views.BugReport.Attachments
{
    /// <summary>
    /// The view of ScreenshotAttachmentViewModel; bound by Caliburn.Micro convention. Its row buttons call the model's
    /// item methods with their row.
    /// </summary>
    public partial class ScreenshotAttachmentView : UserControl
    {
        public ScreenshotAttachmentView()
        {
            InitializeComponent();
        }

        private void RemoveScreenShot_Click(object sender, RoutedEventArgs e)
        {
            ((LorbeRel.Application.ViewModels.BugReport.Attachments.ScreenshotAttachmentViewModel)DataContext).RemoveScreenShot((LorbeRel.Core.Models.UserFeedback.Screenshot)((FrameworkElement)sender).DataContext);
        }
    }
}
