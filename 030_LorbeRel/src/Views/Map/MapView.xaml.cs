using System.Windows.Controls;

namespace LorbeRel.Views.Map
{
    /// <summary>
    /// Interaction logic for MapView.xaml
    /// </summary>
    public partial class MapView : UserControl
    {
        /// <summary>
        /// The view of MapViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MapView()
        {
            InitializeComponent();
        }
    }
}
