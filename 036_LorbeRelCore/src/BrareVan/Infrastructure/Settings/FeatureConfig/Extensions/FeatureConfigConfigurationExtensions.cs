using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Configuration;

namespace BrareVan.Infrastructure.Settings.FeatureConfig.Extensions;

public class FeatureConfigSourceOptions
{
    /// <summary>
    /// Folder holding the feature config JSON files.
    /// </summary>
    public string Path { get; set; }
}

public static class FeatureConfigConfigurationExtensions
{
    /// <summary>
    /// Adds every JSON file of the feature config folder, in name order, each read again when it
    /// changes. A missing folder adds nothing.
    /// </summary>
    public static IConfigurationManager AddFeatureConfig(this IConfigurationManager manager, Action<FeatureConfigSourceOptions> configure)
    {
        var options = new FeatureConfigSourceOptions();
        configure(options);

        if (string.IsNullOrEmpty(options.Path) || !Directory.Exists(options.Path))
        {
            return manager;
        }

        foreach (var file in Directory.GetFiles(options.Path, "*.json").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
        {
            manager.AddJsonFile(file, optional: true, reloadOnChange: true);
        }

        return manager;
    }
}
