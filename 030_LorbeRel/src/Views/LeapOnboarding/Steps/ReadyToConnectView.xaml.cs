using System.Windows.Controls;

namespace LorbeRel.Views.LeapOnboarding.Steps
{
    /// <summary>
    /// The view of ReadyToConnectViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ReadyToConnectView : UserControl
    {
        public ReadyToConnectView()
        {
            InitializeComponent();
        }
    }
}
