using System.Windows.Controls;

namespace LorbeRel.Views.InAppNotifications
{
    /// <summary>
    /// Interaction logic for InAppNotificationDetailsView.xaml
    /// </summary>
    public partial class InAppNotificationDetailsView : UserControl
    {
        /// <summary>
        /// The view of InAppNotificationDetailsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public InAppNotificationDetailsView()
        {
            InitializeComponent();
        }
    }
}
