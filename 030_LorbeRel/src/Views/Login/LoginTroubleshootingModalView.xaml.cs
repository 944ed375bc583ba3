using System.Windows.Controls;

namespace LorbeRel.Views.Login
{
    /// <summary>
    /// The view of LoginTroubleshootingModalViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class LoginTroubleshootingModalView : UserControl
    {
        public LoginTroubleshootingModalView()
        {
            InitializeComponent();
        }
    }
}
