/*
 * Event class carrying whether the Meshnet invitation primary button is enabled.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public sealed class MeshnetInvitationPrimaryButtonEnable(bool isEnabled) : IBaseEvent
{
    public bool IsEnabled { get; } = isEnabled;
}
