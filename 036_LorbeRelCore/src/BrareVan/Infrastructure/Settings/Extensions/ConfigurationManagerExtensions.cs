using System.IO;
using System.Reflection;
using Microsoft.Extensions.Configuration;

namespace BrareVan.Infrastructure.Settings.Extensions;

public static class ConfigurationManagerExtensions
{
    /// <summary>
    /// Adds a JSON file that may be missing; it is read again when it changes.
    /// </summary>
    public static IConfigurationManager AddOptionalJsonFile(this IConfigurationManager manager, string path)
    {
        manager.AddJsonFile(path, optional: true, reloadOnChange: true);
        return manager;
    }

    /// <summary>
    /// Adds the JSON held as an embedded resource of <paramref name="assembly"/>; a missing resource
    /// throws.
    /// </summary>
    public static IConfigurationManager AddJsonStreamFromResourceFile(
        this IConfigurationManager manager,
        Assembly assembly,
        string resourceName)
    {
        using var resource = assembly.GetManifestResourceStream(resourceName)
            ?? throw new FileNotFoundException($"Resource {resourceName} not found in {assembly.GetName().Name}");

        // A stream source can be loaded only once, and a settings write reloads the configuration:
        // the JSON is read once into key/value pairs, which a reload keeps.
        manager.AddInMemoryCollection(new ConfigurationBuilder().AddJsonStream(resource).Build().AsEnumerable());
        return manager;
    }
}
