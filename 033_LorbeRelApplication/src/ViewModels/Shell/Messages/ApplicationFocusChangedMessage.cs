/*
 * Immutable event reporting the active screen, whether it is obstructed and whether the
 * application has focus.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Shell.Messages
{
    public sealed record ApplicationFocusChangedMessage : LorbeRel.Core.Interfaces.Messaging.IBaseEvent
    {
        public bool IsFocused { get; }
        public IScreen ActiveItem { get; }
        public bool IsObstructed { get; }

        /// <summary>
        /// isFocused defaults to true, so callers that omit it report a focused application.
        /// </summary>
        public ApplicationFocusChangedMessage(IScreen activeItem, bool isObstructed, bool isFocused = true)
        {
            IsFocused = isFocused;
            ActiveItem = activeItem;
            IsObstructed = isObstructed;
        }
    }
}
