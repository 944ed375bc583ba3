/*
 * Sealed UI event carrying whether update info is available; the value cannot change.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Settings;

public sealed class UpdateInfoBarVisibilityChanged(bool isUpdateInfoAvailable) : IUiEvent
{
    public bool IsUpdateInfoAvailable { get; } = isUpdateInfoAvailable;
}
