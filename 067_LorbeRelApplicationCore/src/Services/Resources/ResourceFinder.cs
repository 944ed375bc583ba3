/*
 * Checks whether a named resource exists in the entry assembly's resources. It uses the resource
 * set for the current UI culture, loaded once at construction.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace LorbeRel.Application.Core.Services.Resources;

public class ResourceFinder : IResourceFinder
{
    private const string ResourcesName = "LorbeRel.g";

    private readonly ResourceSet _resourceSet;

    public ResourceFinder()
    {
        ResourceManager resourceManager = new(ResourcesName, Assembly.GetEntryAssembly());
        _resourceSet = resourceManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
    }

    public bool ResourceExists(string name)
    {
        // The lookup ignores case.
        return _resourceSet.GetObject(name, true) != null;
    }
}
