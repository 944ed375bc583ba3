using System.Windows.Controls;

namespace LorbeRel.Views.BreachScanner.BreachScannerTabs
{
    /// <summary>
    /// The view of ClearedBreachesViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ClearedBreachesView : UserControl
    {
        public ClearedBreachesView()
        {
            InitializeComponent();
        }
    }
}
