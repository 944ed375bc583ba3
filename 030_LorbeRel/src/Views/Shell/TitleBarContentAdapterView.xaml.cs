using System.Windows.Controls;

namespace LorbeRel.Views.Shell
{
    /// <summary>
    /// The view of TitleBarContentAdapter; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class TitleBarContentAdapterView : UserControl
    {
        public TitleBarContentAdapterView()
        {
            InitializeComponent();
        }
    }
}
