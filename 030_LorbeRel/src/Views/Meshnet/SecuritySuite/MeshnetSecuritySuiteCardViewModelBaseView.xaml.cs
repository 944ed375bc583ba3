using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.SecuritySuite
{
    /// <summary>
    /// The view of MeshnetSecuritySuiteCardViewModelBase; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetSecuritySuiteCardViewModelBaseView : UserControl
    {
        public MeshnetSecuritySuiteCardViewModelBaseView()
        {
            InitializeComponent();
        }
    }
}
