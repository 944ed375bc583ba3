using System.Windows.Controls;

namespace LorbeRel.Views.Notifications.Titlebar
{
    /// <summary>
    /// The view of NotificationButtonViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class NotificationButtonView : UserControl
    {
        public NotificationButtonView()
        {
            InitializeComponent();
        }
    }
}
