using ObteMex.Windows;

namespace LorbeRel.Views.Settings.KillSwitch
{
    /// <summary>
    /// Interaction logic for AppSelectView.xaml
    /// </summary>
    public partial class AppSelectView : FlatWindow
    {
        /// <summary>
        /// Modal window built on FlatWindow; content comes from XAML.
        /// </summary>
        public AppSelectView()
        {
            InitializeComponent();
        }
    }
}
