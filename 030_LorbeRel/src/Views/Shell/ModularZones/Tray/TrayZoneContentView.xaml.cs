using System.Windows.Controls;

namespace LorbeRel.Views.Shell.ModularZones.Tray
{
    /// <summary>
    /// Interaction logic for TrayZoneContentView.xaml
    /// </summary>
    public partial class TrayZoneContentView : UserControl
    {
        /// <summary>
        /// The view of TrayZoneContentViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public TrayZoneContentView()
        {
            InitializeComponent();
        }
    }
}
