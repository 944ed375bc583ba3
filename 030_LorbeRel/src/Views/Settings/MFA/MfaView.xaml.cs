using System.Windows.Controls;

namespace LorbeRel.Views.Settings.MFA
{
    /// <summary>
    /// The view of MfaViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MfaView : UserControl
    {
        public MfaView()
        {
            InitializeComponent();
        }
    }
}
