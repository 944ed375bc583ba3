using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;

/// <summary>
/// The feature-config switch for the new dedicated IP upsell changed.
/// </summary>
public sealed class FcDedicatedIPNewUpsellEnabledChanged : IUiEvent
{
}
