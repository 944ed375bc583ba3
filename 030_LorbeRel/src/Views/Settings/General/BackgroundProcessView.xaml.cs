using System.Windows.Controls;

namespace LorbeRel.Views.Settings.General
{
    /// <summary>
    /// Interaction logic for BackgroundProcessView.xaml
    /// </summary>
    public partial class BackgroundProcessView : UserControl
    {
        /// <summary>
        /// The view of BackgroundProcessViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public BackgroundProcessView()
        {
            InitializeComponent();
        }
    }
}
