using System.Windows.Controls;

namespace LorbeRel.Views.Settings.MFA
{
    /// <summary>
    /// The view of MFAViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MFAView : UserControl
    {
        public MFAView()
        {
            InitializeComponent();
        }
    }
}
