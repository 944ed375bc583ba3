using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.UserFeedback;
using LorbeRel.Core.Models.UserFeedback;

namespace LorbeRel.Views.UserFeedback
{
    /// <summary>
    /// The view of ScreenshotAttachmentViewModel; bound by Caliburn.Micro convention. Its buttons call the model's
    /// methods that take their row or a cancellation token.
    /// </summary>
    public partial class ScreenshotAttachmentView : UserControl
    {
        public ScreenshotAttachmentView()
        {
            InitializeComponent();
        }

        private void RemoveScreenShot_Click(object sender, RoutedEventArgs e)
        {
            ((ScreenshotAttachmentViewModel)DataContext).RemoveScreenShot((Screenshot)((FrameworkElement)sender).DataContext);
        }
    }
}
