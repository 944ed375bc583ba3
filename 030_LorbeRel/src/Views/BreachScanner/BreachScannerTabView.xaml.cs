using System.Windows.Controls;

namespace LorbeRel.Views.BreachScanner
{
    /// <summary>
    /// The view of BreachScannerTabViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class BreachScannerTabView : UserControl
    {
        public BreachScannerTabView()
        {
            InitializeComponent();
        }
    }
}
