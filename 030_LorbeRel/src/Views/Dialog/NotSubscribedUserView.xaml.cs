using System.Windows.Controls;

namespace LorbeRel.Views.Dialog
{
    /// <summary>
    /// Interaction logic for NotSubscribedUserView.xaml
    /// </summary>
    public partial class NotSubscribedUserView : UserControl
    {
        /// <summary>
        /// The view of NotSubscribedUserViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public NotSubscribedUserView()
        {
            InitializeComponent();
        }
    }
}
