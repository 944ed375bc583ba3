using System.Windows.Controls;

namespace LorbeRel.Views.Dialog
{
    /// <summary>
    /// Interaction logic for NotSubscribedTpStandaloneUserView.xaml
    /// </summary>
    public partial class NotSubscribedTpStandaloneUserView : UserControl
    {
        /// <summary>
        /// The view of NotSubscribedTpStandaloneUserViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public NotSubscribedTpStandaloneUserView()
        {
            InitializeComponent();
        }
    }
}
