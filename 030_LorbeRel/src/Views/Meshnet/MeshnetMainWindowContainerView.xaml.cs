using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet
{
    /// <summary>
    /// The view of MeshnetMainWindowContainerViewModel; bound by Caliburn.Micro convention. It is the plain breadcrumbs host of its
    /// view model: it tells the model it is ready, and each navigation request becomes the active page.
    /// </summary>
    public partial class MeshnetMainWindowContainerView : UserControl
    {
        public MeshnetMainWindowContainerView()
        {
            InitializeComponent();
            BreadcrumbHostView.Attach(this);
        }
    }
}
