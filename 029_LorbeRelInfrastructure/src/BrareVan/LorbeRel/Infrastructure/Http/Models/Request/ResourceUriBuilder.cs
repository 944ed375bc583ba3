using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

/// <summary>
/// Builds a relative API resource address from a base path, path segments and query parameters.
/// </summary>
public sealed class ResourceUriBuilder
{
    private readonly StringBuilder _path;
    private readonly List<QueryParameter> _parameters = new();

    public ResourceUriBuilder(string path)
    {
        _path = new StringBuilder(path.TrimEnd('/'));
    }

    /// <summary>
    /// Appends a path segment; with <paramref name="escape"/> the value is URL-escaped first.
    /// </summary>
    public ResourceUriBuilder AddSegment(string segment, bool escape = false)
    {
        _path.Append('/').Append(escape ? Uri.EscapeDataString(segment) : segment.Trim('/'));
        return this;
    }

    public ResourceUriBuilder AddParameters(IEnumerable<QueryParameter> parameters)
    {
        _parameters.AddRange(parameters);
        return this;
    }

    public string Build()
    {
        if (_parameters.Count == 0)
        {
            return _path.ToString();
        }

        string query = string.Join("&", _parameters.Select(p => $"{Uri.EscapeDataString(p.Name)}={Uri.EscapeDataString(p.Value)}"));
        return $"{_path}?{query}";
    }
}
