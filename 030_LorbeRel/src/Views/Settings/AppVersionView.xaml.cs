using System.Windows.Controls;

namespace LorbeRel.Views.Settings
{
    /// <summary>
    /// Interaction logic for AppVersionView.xaml
    /// </summary>
    public partial class AppVersionView : UserControl
    {
        /// <summary>
        /// The view of AppVersionViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AppVersionView()
        {
            InitializeComponent();
        }
    }
}
