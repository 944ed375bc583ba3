using System.Windows.Controls;

namespace LorbeRel.Views.DarkWebMonitor
{
    /// <summary>
    /// The view of HostViewModel; bound by Caliburn.Micro convention. It is the plain breadcrumbs host of its
    /// view model: it tells the model it is ready (on each showing), and each navigation request becomes the active page.
    /// </summary>
    public partial class HostView : UserControl
    {
        public HostView()
        {
            InitializeComponent();
            BreadcrumbHostView.Attach(this, readyOnEachShowing: true);
        }
    }
}
