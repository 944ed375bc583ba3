using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Account
{
    /// <summary>
    /// Interaction logic for UserActionView.xaml
    /// </summary>
    public partial class UserActionView : UserControl
    {
        /// <summary>
        /// The view of UserActionViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public UserActionView()
        {
            InitializeComponent();
        }
    }
}
