using System.Windows.Controls;

namespace LorbeRel.Views.Settings.General
{
    /// <summary>
    /// Interaction logic for LogoutView.xaml
    /// </summary>
    public partial class LogoutView : UserControl
    {
        /// <summary>
        /// The view of LogoutViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public LogoutView()
        {
            InitializeComponent();
        }
    }
}
