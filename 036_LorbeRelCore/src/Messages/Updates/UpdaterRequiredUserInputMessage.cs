/*
 * Asks for user input on behalf of the updater, naming the action and carrying its Type rather
 * than an instance.
 */
using System;

namespace LorbeRel.Core.Messages.Updates
{
    public class UpdaterRequiredUserInputMessage
    {
        public string ActionName { get; }
        public Type Action { get; }

        public UpdaterRequiredUserInputMessage(string actionName, Type action)
        {
            ActionName = actionName;
            Action = action;
        }
    }
}
