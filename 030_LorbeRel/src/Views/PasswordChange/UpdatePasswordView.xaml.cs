using System.Windows.Controls;

namespace LorbeRel.Views.PasswordChange
{
    /// <summary>
    ///     Interaction logic for UpdatePasswordView.xaml
    /// </summary>
    public partial class UpdatePasswordView : UserControl
    {
        /// <summary>
        /// A step of the password change workflow; bound by Caliburn.Micro convention.
        /// </summary>
        public UpdatePasswordView()
        {
            InitializeComponent();
        }
    }
}
