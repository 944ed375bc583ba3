using System.Windows.Controls;

namespace LorbeRel.Views.BreachScanner
{
    /// <summary>
    /// The view of BreachScannerViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class BreachScannerView : UserControl
    {
        public BreachScannerView()
        {
            InitializeComponent();
        }
    }
}
