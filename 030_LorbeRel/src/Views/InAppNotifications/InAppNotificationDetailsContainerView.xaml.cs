using System.Windows.Controls;

namespace LorbeRel.Views.InAppNotifications
{
    /// <summary>
    /// Interaction logic for InAppNotificationDetailsContainerView.xaml
    /// </summary>
    public partial class InAppNotificationDetailsContainerView : UserControl
    {
        /// <summary>
        /// The view of InAppNotificationDetailsContainerViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public InAppNotificationDetailsContainerView()
        {
            InitializeComponent();
        }
    }
}
