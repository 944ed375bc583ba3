using System.Windows;
using System.Windows.Controls;
using Melranex.UI.Controls.Controls.Navigation;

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
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is IBreadcrumbHost oldHost)
            {
                oldHost.NavigationRequested -= OnNavigationRequested;
            }

            if (e.NewValue is IBreadcrumbHost host)
            {
                host.NavigationRequested += OnNavigationRequested;
                host.SetReady();
            }
        }

        private static void OnNavigationRequested(object sender, IBreadcrumb target)
        {
            ((IBreadcrumbHost)sender).ActiveCrumb = target;
        }
    }
}
