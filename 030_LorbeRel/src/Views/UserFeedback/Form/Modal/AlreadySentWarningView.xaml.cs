using System.Windows.Controls;

namespace LorbeRel.Views.UserFeedback.Form.Modal
{
    /// <summary>
    /// The view of AlreadySentWarningViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class AlreadySentWarningView : UserControl
    {
        public AlreadySentWarningView()
        {
            InitializeComponent();
        }
    }
}
