using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Logout
{
    /// <summary>
    /// The view of LogoutViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class LogoutView : UserControl
    {
        public LogoutView()
        {
            InitializeComponent();
        }
    }
}
