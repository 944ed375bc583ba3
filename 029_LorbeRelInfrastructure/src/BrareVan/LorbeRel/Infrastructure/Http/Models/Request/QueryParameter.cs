namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

/// <summary>
/// One name=value pair of a request's query string.
/// </summary>
public sealed record QueryParameter(string Name, string Value);
