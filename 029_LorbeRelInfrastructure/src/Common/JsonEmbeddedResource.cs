using System;
using System.IO;
using Newtonsoft.Json;

namespace LorbeRel.Infrastructure.Common;

/// <summary>
/// A value kept as JSON in a resource embedded in an assembly. The resource is found beside the
/// anchor type: its assembly, its namespace, then the resource name. Read throws when the resource
/// is missing or unreadable; callers decide what that means.
/// </summary>
public class JsonEmbeddedResource<T>
{
    private readonly Type _anchorType;
    private readonly string _resourceName;

    public JsonEmbeddedResource(Type anchorType, string resourceName)
    {
        _anchorType = anchorType;
        _resourceName = resourceName;
    }

    public T Read()
    {
        using var stream = _anchorType.Assembly.GetManifestResourceStream(_anchorType, _resourceName)
            ?? throw new FileNotFoundException(
                $"Resource {_anchorType.Namespace}.{_resourceName} not found in {_anchorType.Assembly.GetName().Name}");
        using var reader = new StreamReader(stream);
        return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
    }
}
