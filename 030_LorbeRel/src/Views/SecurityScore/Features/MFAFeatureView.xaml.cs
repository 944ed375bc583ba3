using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Features
{
    /// <summary>
    /// The view of MFAFeatureViewModel, MFAFeatureViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MFAFeatureView : UserControl
    {
        public MFAFeatureView()
        {
            InitializeComponent();
        }
    }
}
