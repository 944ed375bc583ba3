// Stand-in for Caliburn.Micro's WPF part (not served on NuGet): only the members the tree calls.
namespace Caliburn.Micro
{
    /// <summary>
    /// Names the root namespaces of views and view models, so that a view model under
    /// DefaultSubNamespaceForViewModels finds its view under DefaultSubNamespaceForViews.
    /// </summary>
    public class TypeMappingConfiguration
    {
        public string DefaultSubNamespaceForViews { get; set; } = "Views";

        public string DefaultSubNamespaceForViewModels { get; set; } = "ViewModels";
    }
}
