namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

/// <summary>
/// One name=value pair of a request's query string. IsSensitive marks a value that identifies the
/// user's own server (a server id), which logs must not show.
/// </summary>
public sealed record QueryParameter(string Name, string Value, bool IsSensitive = false);
