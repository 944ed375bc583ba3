using System;

namespace LorbeRel.Shared
{
    internal static class LinkExtensions
    {
        /// <summary>
        /// Appends name=value as a query parameter (escaped), with '?' or '&amp;' as the link needs;
        /// an empty value leaves the link unchanged.
        /// </summary>
        public static string AddNonEmptyParameterToLink(this string link, string name, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return link;
            }

            var separator = link.Contains('?') ? "&" : "?";
            return $"{link}{separator}{Uri.EscapeDataString(name)}={Uri.EscapeDataString(value)}";
        }
    }
}
