/*
 * Adds or replaces a "language" query parameter holding the lowercase name of the process's
 * default thread UI culture, and returns the URL unchanged when no default is set. Example:
 * culture "pt-BR" with query "?a=1" gives "?a=1&language=pt-br".
 */
using System;
using System.Globalization;
using System.Web;

namespace LorbeRel.Application.UIServices.Localization;

public class LocalizedUrlProvider : ILocalizedUrlProvider
{
    public Uri Localize(Uri url)
    {
        var culture = CultureInfo.DefaultThreadCurrentUICulture;
        if (culture is null)
        {
            return url;
        }

        var uriBuilder = new UriBuilder(url);
        var queryCollection = HttpUtility.ParseQueryString(uriBuilder.Query);

        queryCollection["language"] = culture.Name.ToLowerInvariant();
        uriBuilder.Query = queryCollection.ToString();

        return uriBuilder.Uri;
    }
}
