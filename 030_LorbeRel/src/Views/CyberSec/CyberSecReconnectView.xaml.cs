using ObteMex.Windows;

namespace LorbeRel.Views.CyberSec
{
    /// <summary>
    /// Interaction logic for CyberSecReconnectView.xaml
    /// </summary>
    public partial class CyberSecReconnectView : FlatWindow
    {
        /// <summary>
        /// Modal window built on FlatWindow; content comes from XAML.
        /// </summary>
        public CyberSecReconnectView()
        {
            InitializeComponent();
        }
    }
}
