/*
 * Sealed event class carrying the auto-connect flag, which is read-only once constructed.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Onboarding;

public sealed class AutoConnectValueChanged(bool isEnabled) :IBaseEvent
{
    public bool IsEnabled { get; } = isEnabled;
}
