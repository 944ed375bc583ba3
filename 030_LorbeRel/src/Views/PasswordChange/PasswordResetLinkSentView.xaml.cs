using System.Windows.Controls;

namespace LorbeRel.Views.PasswordChange
{
    /// <summary>
    ///     Interaction logic for PasswordResetLinkSentView.xaml
    /// </summary>
    public partial class PasswordResetLinkSentView : UserControl
    {
        /// <summary>
        /// The password change step shown once the reset link is sent.
        /// </summary>
        public PasswordResetLinkSentView()
        {
            InitializeComponent();
        }
    }
}
