using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.InAppNotifications;

namespace LorbeRel.Views.InAppNotifications
{
    /// <summary>
    /// The view of InAppFileSharingNotificationListViewModel; bound by Caliburn.Micro convention. Its open button opens the
    /// file transfers, with active transfers when a download is in progress.
    /// </summary>
    public partial class InAppFileSharingNotificationListView : UserControl
    {
        public InAppFileSharingNotificationListView()
        {
            InitializeComponent();
        }

        private async void OpenFileTransfer_Click(object sender, RoutedEventArgs e)
        {
            var model = (InAppFileSharingNotificationListViewModel)DataContext;
            await model.OpenFileTransfer(model.DownloadingInProgress);
        }
    }
}
