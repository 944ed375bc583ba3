using System;
using System.Web;

namespace LorbeRel.Infrastructure.Extensions;

public static class UriExtensions
{
    public static Uri AddNonEmptyParameter(this Uri url, string paramName, string paramValue)
    {
        // A null or empty value leaves the URL unchanged rather than adding an empty key.
        if (string.IsNullOrEmpty(paramValue))
        {
            return url;
        }

        var uriBuilder = new UriBuilder(url);
        var queryParams = HttpUtility.ParseQueryString(uriBuilder.Query);
        queryParams[paramName] = paramValue;
        // Existing parameters are kept, and an existing key with the same name is overwritten.
        // The parsed collection holds decoded values and encodes each key and value once when serialised.
        uriBuilder.Query = queryParams.ToString();
        return uriBuilder.Uri;
    }
}
