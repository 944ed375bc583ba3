/*
 * Asks for a URL to be opened in a browser; its hash code comes from Url.
 */
namespace LorbeRel.Core.Messages.Shell
{
    public class ShowBrowserMessage
    {
        public ShowBrowserMessage(string url)
        {
            Url = url;
        }

        public string Url { get; }

        public override int GetHashCode() => Url.GetHashCode();
    }
}
