using System.Windows.Controls;

namespace LorbeRel.Views.Notifications
{
    /// <summary>
    /// The view of NotificationPanelViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class NotificationPanelView : UserControl
    {
        public NotificationPanelView()
        {
            InitializeComponent();
        }
    }
}
