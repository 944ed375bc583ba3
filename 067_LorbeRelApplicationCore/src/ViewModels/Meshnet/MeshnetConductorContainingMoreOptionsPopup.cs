/*
 * Shows one more-options popup at a time for a Meshnet screen and closes it when a
 * CloseMeshnetMoreOptionsPopup message arrives. When closing, it records whether the mouse is over
 * the element that opened the popup. If so, the next open request is dropped, so the click that
 * closed the popup does not reopen it straight away.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Application.Core.ViewModels.Meshnet.Popups;
using Screen = Caliburn.Micro.Screen;

namespace LorbeRel.Application.Core.ViewModels.Meshnet
{
    public class MeshnetConductorContainingMoreOptionsPopup<T> : Conductor<MeshnetPopupBase>.Collection.OneActive,
        IHandle<CloseMeshnetMoreOptionsPopup> where T : MeshnetPopupBase
    {
        private FrameworkElement _targetElement;
        /// <summary>
        /// Set by HandleAsync and read by the next OpenMoreOptionsPopup call, which clears it, so
        /// it suppresses at most one open.
        /// </summary>
        private bool _closingFromMoreOptionsButton;

        public async Task OpenMoreOptionsPopup(T moreOptionsPopupViewModel, object target)
        {
            if (_closingFromMoreOptionsButton)
            {
                _closingFromMoreOptionsButton = false;
                return;
            }

            // The cast throws if target is not a FrameworkElement.
            _targetElement = (FrameworkElement)target;
            await ActivateItemAsync(moreOptionsPopupViewModel);
        }

        public async Task HandleAsync(CloseMeshnetMoreOptionsPopup message, CancellationToken cancellationToken)
        {
            if (_targetElement != null)
            {
                // Recorded before deactivation because the button's own click arrives after the
                // close message.
                _closingFromMoreOptionsButton = _targetElement.IsMouseOver;
            }
            
            await DeactivateItemAsync(ActiveItem, true, cancellationToken);
        }
    }
}
