using System.Windows.Controls;

namespace LorbeRel.Views.Settings.General
{
    /// <summary>
    /// Interaction logic for AppThemeView.xaml
    /// </summary>
    public partial class AppThemeView : UserControl
    {
        /// <summary>
        /// The view of AppThemeViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AppThemeView()
        {
            InitializeComponent();
        }
    }
}
