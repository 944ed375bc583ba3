using System.Text.RegularExpressions;

namespace Melranex.Communication.Ipc.Annotations.Utilities
{
    /// <summary>
    /// Matches names against a glob: '*' any run of characters, '?' one character, case ignored.
    /// </summary>
    public class GlobFormatMatcher
    {
        private readonly Regex _regex;

        public GlobFormatMatcher(string pattern)
        {
            var regex = "^" + Regex.Escape(pattern ?? "*").Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            _regex = new Regex(regex, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        public bool IsMatch(string name) => name != null && _regex.IsMatch(name);
    }
}
