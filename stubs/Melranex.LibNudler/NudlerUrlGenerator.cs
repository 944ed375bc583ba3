// Stand-in for the Melranex.LibNudler library (not served here): only the member the project calls.
// The fallback domains the library hands out belong to remote servers that are not rebuilt, so this
// generator has none to give.
namespace Melranex.LibNudler
{
    public class NudlerUrlGenerator
    {
        /// <summary>
        /// The next fallback domain, or an empty string when there are no more; there never are here,
        /// so callers keep to the domains they already know.
        /// </summary>
        public string GenerateNewDomain()
        {
            return string.Empty;
        }
    }
}
