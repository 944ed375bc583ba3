using System.Windows.Controls;

namespace LorbeRel.Views.Settings
{
    /// <summary>
    /// Interaction logic for UserView.xaml
    /// </summary>
    public partial class UserView : UserControl
    {
        /// <summary>
        /// The view of UserViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public UserView()
        {
            InitializeComponent();
        }
    }
}
