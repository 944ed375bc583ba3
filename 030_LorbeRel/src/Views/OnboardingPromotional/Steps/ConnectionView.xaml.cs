using System.Windows.Controls;

namespace LorbeRel.Views.OnboardingPromotional.Steps
{
    /// <summary>
    /// The view of ConnectionViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ConnectionView : UserControl
    {
        public ConnectionView()
        {
            InitializeComponent();
        }
    }
}
