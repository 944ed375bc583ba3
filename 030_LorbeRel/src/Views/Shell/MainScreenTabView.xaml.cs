using System.Windows.Controls;

namespace LorbeRel.Views.Shell
{
    /// <summary>
    /// Interaction logic for MainScreenTabView.xaml
    /// </summary>
    public partial class MainScreenTabView : UserControl
    {
        /// <summary>
        /// The view of MainScreenTabViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MainScreenTabView()
        {
            InitializeComponent();
        }
    }
}
