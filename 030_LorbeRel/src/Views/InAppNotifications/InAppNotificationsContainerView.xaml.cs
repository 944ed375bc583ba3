using System.Windows.Controls;

namespace LorbeRel.Views.InAppNotifications
{
    /// <summary>
    /// Interaction logic for InAppNotificationsContainerView.xaml
    /// </summary>
    public partial class InAppNotificationsContainerView : UserControl
    {
        /// <summary>
        /// The view of InAppNotificationsContainerViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public InAppNotificationsContainerView()
        {
            InitializeComponent();
        }
    }
}
