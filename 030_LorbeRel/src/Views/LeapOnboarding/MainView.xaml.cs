using System.Windows.Controls;

namespace LorbeRel.Views.LeapOnboarding
{
    /// <summary>
    /// The view of LeapOnboarding.MainViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
