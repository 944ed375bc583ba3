using System.Windows.Controls;

namespace LorbeRel.Views.Settings.General
{
    /// <summary>
    /// Interaction logic for AppLanguageView.xaml
    /// </summary>
    public partial class AppLanguageView : UserControl
    {
        /// <summary>
        /// The view of AppLanguageViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AppLanguageView()
        {
            InitializeComponent();
        }
    }
}
