using System.Windows.Controls;

namespace LorbeRel.Views.Servers.Recents
{
    /// <summary>
    /// Interaction logic for RecentsView.xaml
    /// </summary>
    public partial class RecentsView : UserControl
    {
        /// <summary>
        /// The view of RecentsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public RecentsView()
        {
            InitializeComponent();
        }
    }
}
