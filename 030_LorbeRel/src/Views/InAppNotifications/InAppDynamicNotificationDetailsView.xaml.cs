using System.Windows.Controls;

namespace LorbeRel.Views.InAppNotifications
{
    /// <summary>
    /// Interaction logic for InAppDynamicNotificationDetailsView.xaml
    /// </summary>
    public partial class InAppDynamicNotificationDetailsView : UserControl
    {
        /// <summary>
        /// The view of InAppDynamicNotificationDetailsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public InAppDynamicNotificationDetailsView()
        {
            InitializeComponent();
        }
    }
}
