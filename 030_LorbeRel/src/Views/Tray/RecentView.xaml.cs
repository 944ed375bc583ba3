using System.Windows.Controls;

namespace LorbeRel.Views.Tray
{
    /// <summary>
    /// Interaction logic for RecentView.xaml
    /// </summary>
    public partial class RecentView : UserControl
    {
        /// <summary>
        /// Recent connections list, defined in XAML.
        /// </summary>
        public RecentView()
        {
            InitializeComponent();
        }
    }
}
