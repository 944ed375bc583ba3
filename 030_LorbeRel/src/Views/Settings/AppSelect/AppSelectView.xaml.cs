using System.Windows.Controls;

namespace LorbeRel.Views.Settings.AppSelect
{
    /// <summary>
    /// Interaction logic for AppSelectView.xaml
    /// </summary>
    public partial class AppSelectView : UserControl
    {
        /// <summary>
        /// The view of AppSelectViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AppSelectView()
        {
            InitializeComponent();
        }
    }
}
