using System.Windows.Controls;

namespace LorbeRel.Views.LoginOld
{
    /// <summary>
    /// The view of LoginOldViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class LoginOldView : UserControl
    {
        public LoginOldView()
        {
            InitializeComponent();
        }
    }
}
