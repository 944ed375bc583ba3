/*
 * Carries the URI of an invoked deep link to whatever receives this message.
 */
using System;

namespace LorbeRel.Core.Messages.DeepLink
{
    public struct DeepLinkWasCalledMessage
    {
        public DeepLinkWasCalledMessage(Uri deepLinkUri)
        {
            DeepLinkUri = deepLinkUri;
        }

        public Uri DeepLinkUri { get; }
    }
}
