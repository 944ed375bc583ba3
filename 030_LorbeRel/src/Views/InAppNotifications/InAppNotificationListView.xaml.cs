using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.InAppNotifications.Models;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Views.InAppNotifications
{
    /// <summary>
    /// Interaction logic for InAppNotificationListView.xaml
    /// </summary>
    public partial class InAppNotificationListView : UserControl
    {
        /// <summary>
        /// The view of InAppNotificationListViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public InAppNotificationListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An entry's action opens or acts on it, as clicked in the list the header's bell opens (the
        /// in-app notification manager takes the header's clicks).
        /// </summary>
        private async void NotificationActionClicked(object sender, RoutedEventArgs e) =>
            await ((InteractiveInAppNotification)((FrameworkElement)sender).DataContext).ExecuteNotificationAction(InAppInteractiveNotificationClickedSource.Header);
    }
}
