// Stand-in for Caliburn.Micro's WPF part (not served on NuGet): only the members the tree calls.
using System.Windows;

namespace Caliburn.Micro
{
    /// <summary>
    /// View-first lookup: X.Views.YView -> X.ViewModels.YViewModel, taken from IoC.
    /// </summary>
    public static class ViewModelLocator
    {
        private static TypeMappingConfiguration _config = new();

        private static readonly List<(string Source, string Target)> SubNamespaceMappings = new();

        /// <summary>
        /// Replaces the configuration and drops the mappings added after the previous one.
        /// </summary>
        public static void ConfigureTypeMappings(TypeMappingConfiguration config)
        {
            _config = config;
            SubNamespaceMappings.Clear();
        }

        /// <summary>
        /// Adds a mapping tried after the configured ones: a view whose namespace contains nsSource
        /// finds its view model with nsSource replaced by nsTarget, sub-namespaces kept.
        /// </summary>
        public static void AddSubNamespaceMapping(string nsSource, string nsTarget) => SubNamespaceMappings.Add((nsSource, nsTarget));

        public static Type? LocateTypeForViewType(Type viewType)
        {
            var name = viewType.Name;
            var modelName = name.EndsWith("View", StringComparison.Ordinal) ? name + "Model" : name + "ViewModel";
            foreach (var ns in TypeNames.MapNamespace(viewType.Namespace ?? string.Empty, _config.DefaultSubNamespaceForViews, _config.DefaultSubNamespaceForViewModels, ".Views", ".ViewModels", SubNamespaceMappings))
            {
                var type = TypeNames.Find(string.IsNullOrEmpty(ns) ? modelName : ns + "." + modelName, viewType.Assembly);
                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }

        /// <summary>
        /// A view that already has a DataContext keeps it; otherwise its view model is resolved from
        /// the container. Null when no view model type matches.
        /// </summary>
        public static object? LocateForView(object view)
        {
            if (view is FrameworkElement { DataContext: not null } element)
            {
                return element.DataContext;
            }

            var modelType = LocateTypeForViewType(view.GetType());
            return modelType == null ? null : IoC.GetInstance(modelType, null);
        }
    }
}
