using System.Windows.Controls;

namespace LorbeRel.Views.Shell
{
    /// <summary>
    /// Interaction logic for MainScreenNavigationView.xaml
    /// </summary>
    public partial class MainScreenNavigationView : UserControl
    {
        /// <summary>
        /// The view of MainScreenNavigationViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MainScreenNavigationView()
        {
            InitializeComponent();
        }
    }
}
