using System.Windows.Controls;

namespace LorbeRel.Views.BreachScanner.BreachScannerTabs
{
    /// <summary>
    /// The view of LeaksViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class LeaksView : UserControl
    {
        public LeaksView()
        {
            InitializeComponent();
        }
    }
}
