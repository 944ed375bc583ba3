using System.Windows.Controls;

namespace LorbeRel.Views.Settings
{
    /// <summary>
    /// The view of AppThemeViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class AppThemeView : UserControl
    {
        public AppThemeView()
        {
            InitializeComponent();
        }
    }
}
