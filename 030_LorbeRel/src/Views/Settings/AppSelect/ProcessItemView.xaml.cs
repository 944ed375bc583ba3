using System.Windows.Controls;

namespace LorbeRel.Views.Settings.AppSelect
{
    /// <summary>
    /// Interaction logic for ProcessItemView.xaml
    /// </summary>
    public partial class ProcessItemView : UserControl
    {
        /// <summary>
        /// The view of ProcessItemViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ProcessItemView()
        {
            InitializeComponent();
        }
    }
}
