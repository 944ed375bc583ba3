// Stand-in for Caliburn.Micro's WPF part (not served on NuGet): only the members the tree calls.
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    /// <summary>
    /// Finds the view of a view model by name: X.ViewModels.YViewModel -> X.Views.YView, the
    /// configured namespaces mapped the same way, or YView beside YViewModel.
    /// </summary>
    public static class ViewLocator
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
        /// Adds a mapping tried after the configured ones: a view model whose namespace contains
        /// nsSource finds its view with nsSource replaced by nsTarget, sub-namespaces kept.
        /// </summary>
        public static void AddSubNamespaceMapping(string nsSource, string nsTarget) => SubNamespaceMappings.Add((nsSource, nsTarget));

        public static Type? LocateTypeForModelType(Type modelType)
        {
            var name = modelType.Name;
            var viewName = name.EndsWith("ViewModel", StringComparison.Ordinal) ? name[..^"Model".Length] : name + "View";
            foreach (var ns in TypeNames.MapNamespace(modelType.Namespace ?? string.Empty, _config.DefaultSubNamespaceForViewModels, _config.DefaultSubNamespaceForViews, ".ViewModels", ".Views", SubNamespaceMappings))
            {
                var type = TypeNames.Find(string.IsNullOrEmpty(ns) ? viewName : ns + "." + viewName, modelType.Assembly);
                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }

        /// <summary>
        /// Reuses the view the model already holds for this context (except windows, which are made
        /// anew), else takes the located view from IoC or creates it (the same view type for every
        /// context); a model without a view gets a TextBlock saying so.
        /// </summary>
        public static UIElement LocateForModel(object model, DependencyObject? displayLocation, object? context)
        {
            if (model is IViewAware viewAware && viewAware.GetView(context) is UIElement existing && existing is not Window)
            {
                return existing;
            }

            var viewType = LocateTypeForModelType(model.GetType());
            if (viewType == null)
            {
                return new TextBlock { Text = $"Cannot find view for {model.GetType()}." };
            }

            return IoC.GetAllInstances(viewType).FirstOrDefault() as UIElement ?? (UIElement)Activator.CreateInstance(viewType)!;
        }
    }

    internal static class TypeNames
    {
        public static readonly List<Assembly> Assemblies = new();

        /// <summary>
        /// The namespaces to try, in order: the configured root swapped, the conventional
        /// sub-namespace swapped, the namespace itself, then each added sub-namespace mapping.
        /// </summary>
        public static IEnumerable<string> MapNamespace(string ns, string fromRoot, string toRoot, string fromPart, string toPart, IEnumerable<(string Source, string Target)> added)
        {
            if (!string.IsNullOrEmpty(fromRoot) && (ns == fromRoot || ns.StartsWith(fromRoot + ".", StringComparison.Ordinal)))
            {
                yield return toRoot + ns[fromRoot.Length..];
            }

            var dotted = "." + ns;
            var index = (dotted + ".").LastIndexOf(fromPart + ".", StringComparison.Ordinal);
            if (index >= 0)
            {
                yield return (dotted[..index] + toPart + dotted[(index + fromPart.Length)..]).TrimStart('.');
            }

            yield return ns;

            foreach (var (source, target) in added)
            {
                var at = ("." + ns + ".").IndexOf("." + source + ".", StringComparison.Ordinal);
                if (at >= 0)
                {
                    yield return (dotted[..at] + "." + target + dotted[(at + 1 + source.Length)..]).TrimStart('.');
                }
            }
        }

        public static Type? Find(string fullName, Assembly first)
        {
            foreach (var assembly in new[] { first }.Concat(Assemblies).Concat(AppDomain.CurrentDomain.GetAssemblies()).Distinct())
            {
                var type = assembly.GetType(fullName, false);
                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }
    }
}
