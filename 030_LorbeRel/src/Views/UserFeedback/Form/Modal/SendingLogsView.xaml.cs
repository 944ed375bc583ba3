using System.Windows.Controls;

namespace LorbeRel.Views.UserFeedback.Form.Modal
{
    /// <summary>
    /// The view of SendingLogsViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class SendingLogsView : UserControl
    {
        public SendingLogsView()
        {
            InitializeComponent();
        }
    }
}
