/*
 * Popup that places itself to the right of its target, vertically centred on it, and inherits the
 * window-tracking behaviour of its base.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace LorbeRel.Views.Servers.Controls
{
    public class StickyPopup: WindowAwarePopup
    {
        public StickyPopup()
        {
            this.Placement = PlacementMode.Custom;
            this.CustomPopupPlacementCallback += PopupPlacementCallback;
        }

        private CustomPopupPlacement[] PopupPlacementCallback(Size popupsize, Size targetsize, Point offset)
        {
            // With a target 40 high and a popup 200 high, y = -100 + 20 = -80, so both centres
            // line up.
            var p = new Point(targetsize.Width, popupsize.Height / -2 + (targetsize.Height / 2));

            var cpp = new CustomPopupPlacement(p, PopupPrimaryAxis.Vertical);
            return new [] {cpp};
        }
    }
}
