using System.Windows.Controls;

namespace LorbeRel.Views.Tray
{
    /// <summary>
    ///     Interaction logic for TraySubHeaderBarView.xaml
    /// </summary>
    public partial class TraySubHeaderBarView : UserControl
    {
        /// <summary>
        /// The tray popup's bar under its header; bound by Caliburn.Micro convention.
        /// </summary>
        public TraySubHeaderBarView()
        {
            InitializeComponent();
        }
    }
}
