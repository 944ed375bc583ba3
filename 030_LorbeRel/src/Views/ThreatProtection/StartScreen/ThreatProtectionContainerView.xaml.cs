using System.Windows.Controls;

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
            BreadcrumbHostView.Attach(this, readyOnEachShowing: true);
        }
    }
}
