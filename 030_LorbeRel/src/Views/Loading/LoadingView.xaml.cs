using System.Windows.Controls;

namespace LorbeRel.Views.Loading
{
    /// <summary>
    ///     Interaction logic for LoadingView.xaml
    /// </summary>
    public partial class LoadingView : UserControl
    {
        /// <summary>
        /// Shown while the app starts; bound to its view model by Caliburn.Micro convention.
        /// </summary>
        public LoadingView()
        {
            InitializeComponent();
        }
    }
}
