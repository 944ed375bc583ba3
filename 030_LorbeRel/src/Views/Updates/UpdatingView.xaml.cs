using System.Windows.Controls;

namespace LorbeRel.Views.Updates
{
    /// <summary>
    /// Interaction logic for UpdatingView.xaml
    /// </summary>
    public partial class UpdatingView : UserControl
    {
        /// <summary>
        /// The view of UpdatingViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public UpdatingView()
        {
            InitializeComponent();
        }
    }
}
