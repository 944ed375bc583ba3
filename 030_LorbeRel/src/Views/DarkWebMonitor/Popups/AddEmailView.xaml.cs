using System.Windows.Controls;

namespace LorbeRel.Views.DarkWebMonitor.Popups
{
    /// <summary>
    /// The view of AddEmailViewModel (the dark web monitor's add-email popup); bound by Caliburn.Micro convention.
    /// </summary>
    public partial class AddEmailView : UserControl
    {
        public AddEmailView()
        {
            InitializeComponent();
        }
    }
}
