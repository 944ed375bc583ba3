/*
 * Pairs a caption with a delegate; Action() just invokes that delegate, so a null delegate throws
 * when called.
 */
using System;

namespace LorbeRel.Application.Core.ViewModels.Header
{
    public class InAppNotificationAction
    {
        public string ActionTitle { get; set; }

        private readonly Action _action;

        public InAppNotificationAction(string actionTitle, Action action)
        {
            ActionTitle = actionTitle;
            _action = action;
        }

        public void Action()
        {
            _action();
        }
    }
}
