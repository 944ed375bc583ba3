using System.Windows.Controls;

namespace LorbeRel.Views.Loading
{
    /// <summary>
    /// Interaction logic for ClosingView.xaml
    /// </summary>
    public partial class ClosingView : UserControl
    {
        /// <summary>
        /// The view of ClosingViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ClosingView()
        {
            InitializeComponent();
        }
    }
}
