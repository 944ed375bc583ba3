/*
 * Base for custom in-app notification content. Subclasses raise ActionEnabledChanged and set
 * ActionEnabled, and the show, action, close and ignore hooks do nothing unless overridden.
 */
using LorbeRel.Core.Interfaces.InAppNotifications.Models;
using System;

namespace LorbeRel.Application.Core.ViewModels.InAppNotifications;

public abstract class CustomInAppNotificationContent : ICustomInAppNotificationContent
{
    public abstract event EventHandler<bool> ActionEnabledChanged;

    public bool ActionEnabled { get; protected set; }

    public virtual void OnShow()
    {
    }

    public virtual void OnActionClick()
    {
    }

    public virtual void OnCloseClick()
    {
    }

    public virtual void OnIgnore()
    {
    }
}
