using System.Windows;
using Melranex.UI.Controls.Controls.Navigation;

namespace LorbeRel.Views
{
    /// <summary>
    /// Makes a plain view the breadcrumbs host of its view model: it tells the model it is ready, and each
    /// navigation request becomes the active page. A model that waits for a fresh SetReady after each
    /// deactivation is told again each time its view is shown (Loaded).
    /// </summary>
    public static class BreadcrumbHostView
    {
        public static void Attach(FrameworkElement view, bool readyOnEachShowing = false)
        {
            view.DataContextChanged += (_, e) =>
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
            };

            if (readyOnEachShowing)
            {
                view.Loaded += (_, _) => (view.DataContext as IBreadcrumbHost)?.SetReady();
            }
        }

        private static void OnNavigationRequested(object sender, IBreadcrumb target)
        {
            ((IBreadcrumbHost)sender).ActiveCrumb = target;
        }
    }
}
