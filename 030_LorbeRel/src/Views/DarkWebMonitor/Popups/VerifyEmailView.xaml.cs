using System.Windows.Controls;

namespace LorbeRel.Views.DarkWebMonitor.Popups
{
    /// <summary>
    /// The view of VerifyEmailViewModel (the dark web monitor's verify-email popup); bound by Caliburn.Micro convention.
    /// </summary>
    public partial class VerifyEmailView : UserControl
    {
        public VerifyEmailView()
        {
            InitializeComponent();
        }
    }
}
