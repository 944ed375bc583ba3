using System.Windows.Controls;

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
    }
}
