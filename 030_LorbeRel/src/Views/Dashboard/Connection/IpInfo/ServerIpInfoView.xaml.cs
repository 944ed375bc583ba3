using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.Connection.IpInfo
{
    /// <summary>
    /// The view of ServerIpInfoViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ServerIpInfoView : UserControl
    {
        public ServerIpInfoView()
        {
            InitializeComponent();
        }
    }
}
