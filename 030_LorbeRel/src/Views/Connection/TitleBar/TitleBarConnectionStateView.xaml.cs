using System.Windows.Controls;

namespace LorbeRel.Views.Connection.TitleBar
{
    /// <summary>
    /// The view of TitleBarConnectionStateViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class TitleBarConnectionStateView : UserControl
    {
        public TitleBarConnectionStateView()
        {
            InitializeComponent();
        }
    }
}
