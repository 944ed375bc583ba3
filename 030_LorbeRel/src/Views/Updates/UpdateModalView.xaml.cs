using ObteMex.Windows;

namespace LorbeRel.Views.Updates
{
    /// <summary>
    /// Interaction logic for UpdateModalView.xaml
    /// </summary>
    public partial class UpdateModalView : FlatWindow
    {
        /// <summary>
        /// Modal window built on FlatWindow; content comes from XAML.
        /// </summary>
        public UpdateModalView()
        {
            InitializeComponent();
        }
    }
}
