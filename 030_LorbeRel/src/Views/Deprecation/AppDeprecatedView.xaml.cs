using System.Windows.Controls;

namespace LorbeRel.Views.Deprecation
{
    /// <summary>
    /// Interaction logic for AppDeprecatedView.xaml
    /// </summary>
    public partial class AppDeprecatedView : UserControl
    {
        /// <summary>
        /// The view of AppDeprecatedViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AppDeprecatedView()
        {
            InitializeComponent();
        }
    }
}
