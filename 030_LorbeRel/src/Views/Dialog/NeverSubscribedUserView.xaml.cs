using System.Windows.Controls;

namespace LorbeRel.Views.Dialog
{
    /// <summary>
    /// Interaction logic for NeverSubscribedUserView.xaml
    /// </summary>
    public partial class NeverSubscribedUserView : UserControl
    {
        /// <summary>
        /// The view of NeverSubscribedUserViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public NeverSubscribedUserView()
        {
            InitializeComponent();
        }
    }
}
