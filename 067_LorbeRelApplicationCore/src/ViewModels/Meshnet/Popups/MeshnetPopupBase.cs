/*
 * Base for Meshnet popups, holding the element the popup is placed against and its own active
 * flag. Derived popups set the flag when opened; OnClosed clears it and publishes
 * CloseMeshnetMoreOptionsPopup, only once per activation.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Meshnet;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Popups
{
    public class MeshnetPopupBase : ThemeAwareScreen
    {
        private readonly IEventFacade _eventFacade;
        private object _popupPlacementTarget;
        private bool _isActive;

        public MeshnetPopupBase(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public object PopupPlacementTarget
        {
            get => _popupPlacementTarget;
            set => Set(ref _popupPlacementTarget, value);
        }

        /// <summary>
        /// Reports the popup's own flag; SetIsActive raises the change under the IsActive name so
        /// bindings to the overridden property update.
        /// </summary>
        public override bool IsActive => _isActive;

        public void SetIsActive(bool value)
        {
            Set(ref _isActive, value, nameof(IsActive));
        }

        public void OnClosed()
        {
            if (_isActive)
            {
                SetIsActive(false);
                _eventFacade.PublishOnUIThreadAsync(new CloseMeshnetMoreOptionsPopup());
            }
        }
    }
}
