/*
 * Builds request commands for a path and method, passing true for an authorized command and false
 * for an unauthorized one.
 */
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http;

public static class HttpRequestCommandFactory
{
    public static HttpRequestCommand CreateAuthorized(string path, HttpMethod method) => new(path, method, true);

    public static HttpRequestCommand CreateUnauthorized(string path, HttpMethod method) => new(path, method, false);
}
