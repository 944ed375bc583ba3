/*
 * Base for custom notification content: the show, action, close and ignore hooks do nothing unless
 * overridden, and only subclasses may set ActionEnabled, announcing changes through their event.
 */
using System;
using LorbeRel.Core.Interfaces.InAppNotifications.Models;

namespace LorbeRel.Core.Models.InAppNotifications;

public abstract class CustomInAppNotificationContent : ICustomInAppNotificationContent
{
    public bool ActionEnabled
    {
        get;
        protected set;
    }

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

    public abstract event EventHandler<bool> ActionEnabledChanged;
}
