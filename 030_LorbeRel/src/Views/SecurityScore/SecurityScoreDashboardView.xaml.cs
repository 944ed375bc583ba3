using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore
{
    /// <summary>
    /// The view of SecurityScoreDashboardViewModel; bound by Caliburn.Micro convention. It is the plain breadcrumbs host of its
    /// view model: it tells the model it is ready, and each navigation request becomes the active page.
    /// </summary>
    public partial class SecurityScoreDashboardView : UserControl
    {
        public SecurityScoreDashboardView()
        {
            InitializeComponent();
            BreadcrumbHostView.Attach(this);
        }
    }
}
