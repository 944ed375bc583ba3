/*
 * Notification carrying the new auto-connect value as an immutable flag set at construction.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.OldOnboarding;

public sealed class AutoConnectValueChanged : IBaseEvent, INotification
{
    public AutoConnectValueChanged(bool isEnabled)
    {
        IsEnabled = isEnabled;
    }

    public bool IsEnabled { get; }
}
