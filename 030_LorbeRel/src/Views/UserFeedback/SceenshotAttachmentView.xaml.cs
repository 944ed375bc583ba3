using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.Core.ViewModels.UserFeedback;
using LorbeRel.Core.Models.UserFeedback;

namespace LorbeRel.Views.UserFeedback
{
    /// <summary>
    /// The view of SceenshotAttachmentViewModel; bound by Caliburn.Micro convention. Its buttons call the model's
    /// methods that take their row or a cancellation token.
    /// </summary>
    public partial class SceenshotAttachmentView : UserControl
    {
        public SceenshotAttachmentView()
        {
            InitializeComponent();
        }

        private void RemoveScreenShot_Click(object sender, RoutedEventArgs e)
        {
            ((SceenshotAttachmentViewModel)DataContext).RemoveScreenShot((Screenshot)((FrameworkElement)sender).DataContext);
        }
    }
}
