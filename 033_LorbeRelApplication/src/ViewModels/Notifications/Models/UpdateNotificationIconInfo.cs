/*
 * Carries a title-bar icon state and a new-notification count as an in-process event. Both values
 * are fixed at construction, and the parameterless constructor leaves them at their defaults.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar;

namespace LorbeRel.Application.ViewModels.Notifications.Models;

public sealed class UpdateNotificationIconInfo : IBaseEvent, INotification
{
    public UpdateNotificationIconInfo()
    {
    }

    public UpdateNotificationIconInfo(IconButtonState state, int newNotificationCount)
        : this()
    {
        State = state;
        NewNotificationCount = newNotificationCount;
    }

    public IconButtonState State { get; }

    public int NewNotificationCount { get; }
}
