using System.Windows;
using System.Windows.Controls;
using Melranex.UI.Controls.Controls.Navigation;

namespace LorbeRel.Views.ThreatProtection.StartScreen
{
    /// <summary>
    /// Interaction logic for ThreatProtectionContainerView.xaml
    /// </summary>
    public partial class ThreatProtectionContainerView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionContainerViewModel; bound by Caliburn.Micro convention. It is the plain
        /// breadcrumbs host of its view model: each navigation request becomes the active page, shown in ActiveItem.
        /// The view is kept for its view model, so each visit (Loaded) reports the breadcrumbs ready again.
        /// </summary>
        public ThreatProtectionContainerView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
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
