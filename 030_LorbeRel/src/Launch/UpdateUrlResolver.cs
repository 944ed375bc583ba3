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
        /// Always returns this fixed feed address.
        /// </summary>
        public string Resolve()
        {
            return "https://downloads.updates.example/apps/windows/meta/LorbeRel/latest/update.xml";
        }
    }
}
