using System.Windows.Controls;

namespace LorbeRel.Views.Servers
{
    /// <summary>
    /// Interaction logic for CategoryView.xaml
    /// </summary>
    public partial class CategoryView : UserControl
    {
        /// <summary>
        /// The view of CategoryViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public CategoryView()
        {
            InitializeComponent();
        }
    }
}
