using System.Windows.Controls;

namespace LorbeRel.Views.Map
{
    /// <summary>
    /// The view of MiniMapViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MiniMapView : UserControl
    {
        public MiniMapView()
        {
            InitializeComponent();
        }
    }
}
