using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Caliburn.Micro;

namespace LorbeRel.Application.UIServices.Navigation.Resolver;

/// <summary>
/// Maps a view name (the view model's class name, as NavigationServiceExtensions passes it, or that
/// name without its "ViewModel" suffix) to the Caliburn screen type in this assembly. Lookups are
/// cached.
/// </summary>
internal class ViewModelTypeResolver : IViewModelTypeResolver
{
    private readonly ConcurrentDictionary<string, Type> _cache = new(StringComparer.Ordinal);

    public Type GetType(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            throw new ArgumentException("A view name is required", nameof(name));
        }

        return _cache.GetOrAdd(name, Find);
    }

    private static Type Find(string name)
    {
        Type?[] types;
        try
        {
            types = typeof(ViewModelTypeResolver).Assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            // Types that failed to load are skipped; the loaded ones can still be navigated to.
            types = e.Types;
        }

        var screens = types
            .OfType<Type>()
            .Where(t => t is { IsClass: true, IsAbstract: false } && typeof(Screen).IsAssignableFrom(t))
            // Where two generations share a short name, the current screen (outside the older
            // LorbeRel.Application.Core namespaces) is taken.
            .OrderBy(t => t.Namespace?.StartsWith("LorbeRel.Application.Core", StringComparison.Ordinal) == true ? 1 : 0)
            .ToList();

        // The full name may be given as well as the short class name.
        return screens.FirstOrDefault(t => t.FullName == name)
            ?? screens.FirstOrDefault(t => t.Name == name)
            ?? screens.FirstOrDefault(t => t.Name == name + "ViewModel")
            ?? throw new InvalidOperationException($"No view model is named \"{name}\"");
    }
}
