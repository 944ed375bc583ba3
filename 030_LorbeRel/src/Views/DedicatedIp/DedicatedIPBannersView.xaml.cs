using System.Windows.Controls;

namespace LorbeRel.Views.DedicatedIp
{
    /// <summary>
    /// The view of DedicatedIPBannersViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DedicatedIPBannersView : UserControl
    {
        public DedicatedIPBannersView()
        {
            InitializeComponent();
        }
    }
}
