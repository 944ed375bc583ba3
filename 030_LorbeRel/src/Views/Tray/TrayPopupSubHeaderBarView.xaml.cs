using System.Windows.Controls;

namespace LorbeRel.Views.Tray
{
    /// <summary>
    /// The view of TrayPopupSubHeaderBarViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class TrayPopupSubHeaderBarView : UserControl
    {
        public TrayPopupSubHeaderBarView()
        {
            InitializeComponent();
        }
    }
}
