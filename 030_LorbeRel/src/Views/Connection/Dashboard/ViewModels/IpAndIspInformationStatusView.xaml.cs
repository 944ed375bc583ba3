using System.Windows.Controls;

namespace LorbeRel.Views.Connection.Dashboard.ViewModels
{
    /// <summary>
    /// The view of IpAndIspInformationStatusViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class IpAndIspInformationStatusView : UserControl
    {
        public IpAndIspInformationStatusView()
        {
            InitializeComponent();
        }
    }
}
