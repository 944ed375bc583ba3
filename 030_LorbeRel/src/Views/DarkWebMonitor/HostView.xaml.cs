using System.Windows;
using System.Windows.Controls;
using Melranex.UI.Controls.Controls.Navigation;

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
            DataContextChanged += OnDataContextChanged;
            // The model waits for a fresh SetReady after each deactivation, so the view tells it
            // again each time it is shown.
            Loaded += (_, _) => (DataContext as IBreadcrumbHost)?.SetReady();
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
