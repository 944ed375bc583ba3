using LorbeRel.Core.Interfaces.Updates;

namespace LorbeRel.Launch
{
    public class UpdateUrlResolver : IUpdateUrlResolver
    {
        private readonly string _url;

        public UpdateUrlResolver(string url)
        {
            _url = url;
        }

        /// <summary>
        /// The update feed used when the app is started without --update-url; a setting.
        /// </summary>
        public static string DefaultUrl { get; set; } = "https://downloads.updates.example/apps/windows/meta/LorbeRel/latest/update.xml";

        /// <summary>
        /// The --update-url argument, or the default feed when it is missing or empty.
        /// </summary>
        public string Resolve()
        {
            return !string.IsNullOrEmpty(_url) ? _url : DefaultUrl;
        }
    }
}
