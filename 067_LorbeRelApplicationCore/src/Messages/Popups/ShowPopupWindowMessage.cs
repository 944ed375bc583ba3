/*
 * Asks for a Caliburn.Micro screen to be shown as a popup window, with an overlay unless false is
 * passed.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.Core.Messages.Popups
{
    public struct ShowPopupWindowMessage
    {
        public Screen PopupWindow { get; }

        public bool ShouldShowOverlay { get; }

        public ShowPopupWindowMessage(Screen popupWindow, bool shouldShowOverlay = true)
        {
            PopupWindow = popupWindow;
            ShouldShowOverlay = shouldShowOverlay;
        }
    }
}
