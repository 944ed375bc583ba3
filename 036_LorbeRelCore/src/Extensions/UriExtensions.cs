/*
 * Adds a query parameter only when its value is non-empty.
 */
using System.Web;

namespace LorbeRel.Core.Extensions;

public static class UriExtensions
{
    public static Uri AddNonEmptyParameter(this Uri url, string paramName, string paramValue)
    {
        if (string.IsNullOrEmpty(paramValue))
        {
            return url;
        }

        var uriBuilder = new UriBuilder(url);
        var queryParameters = HttpUtility.ParseQueryString(uriBuilder.Query);
        // Replaces an existing parameter of the same name, so ?a=1 with a set to 2 gives ?a=2.
        queryParameters[paramName] = paramValue;

        // Encode the query parameters
        uriBuilder.Query = queryParameters.ToString();
        return uriBuilder.Uri;
    }
}
