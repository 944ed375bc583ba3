/*
 * Readonly struct event carrying a deep-link Uri; a default instance holds null.
 */
namespace LorbeRel.Core.Messages.DeepLink;

using System;
using BrareVan.Communication.InProcess;

public readonly struct DeepLinkCalled(Uri deepLinkUri) : IBaseEvent
{
    public Uri DeepLinkUri { get; } = deepLinkUri;
}
