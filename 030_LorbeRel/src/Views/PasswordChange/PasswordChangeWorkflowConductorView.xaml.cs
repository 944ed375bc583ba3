/*
 * Code-behind whose constructor only loads the control's XAML-defined content, with no other
 * logic.
 */
using System.Windows.Controls;

namespace LorbeRel.Views.PasswordChange
{
    public partial class PasswordChangeWorkflowConductorView: UserControl
    {
        public PasswordChangeWorkflowConductorView()
        {
            InitializeComponent();
        }
    }
}
