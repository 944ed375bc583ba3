/*
 * Message that carries one deep link URI string, set once by the constructor.
 */
namespace LorbeRel.Core.Messages.DeepLink
{
    public class DeepLinkWasCalledEvent
    {
        public string DeepLinkUri { get; }

        public DeepLinkWasCalledEvent(string deepLinkUri)
        {
            DeepLinkUri = deepLinkUri;
        }
    }
}
