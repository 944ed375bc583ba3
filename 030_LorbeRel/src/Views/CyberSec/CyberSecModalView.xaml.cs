using ObteMex.Windows;

namespace LorbeRel.Views.CyberSec
{
    /// <summary>
    /// Interaction logic for CyberSecModalView.xaml
    /// </summary>
    public partial class CyberSecModalView : FlatWindow
    {
        /// <summary>
        /// Modal window built on FlatWindow; content comes from XAML.
        /// </summary>
        public CyberSecModalView()
        {
            InitializeComponent();
        }
    }
}
