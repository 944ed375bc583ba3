/*
 * Popup that watches its host window and raises OutsideAction on clicks or wheel scrolls outside
 * the popup, on window deactivation, and on window moves or resizes. On the first Loaded it finds
 * the window and subscribes to its events, and each handler ends in RaiseOutsideAction. What to do
 * in response, such as closing, is left to subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using ObteMex.Misc;

namespace LorbeRel.Views.Servers.Controls
{
    public class WindowAwarePopup: NonTopmostPopup
    {
        public event EventHandler OutsideAction;
        protected Window ParentWindow;
        
        /// <summary>
        /// Loaded can fire more than once, and this guard keeps the window handlers from being
        /// attached twice.
        /// </summary>
        private bool _alreadyLoaded = false;

        public WindowAwarePopup()
        {
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_alreadyLoaded) return;
            _alreadyLoaded = true;
            ParentWindow = Window.GetWindow(this);
            // With no host window, no events are hooked and OutsideAction never fires; because the
            // flag is already set, a later Loaded does not try again.
            if (ParentWindow == null) return;
            ParentWindow.LocationChanged += OnParentWindowLocationChanged;
            ParentWindow.PreviewMouseLeftButtonDown += TryRaiseOutsideAction;
            ParentWindow.PreviewMouseRightButtonDown += TryRaiseOutsideAction;
            ParentWindow.SizeChanged += OnParentWindowLocationChanged;
            ParentWindow.PreviewMouseWheel += TryRaiseOutsideAction;
            ParentWindow.Deactivated += ParentWindowOnDeactivated;
        }

        private void OnParentWindowLocationChanged(object sender, EventArgs e)
        {
            ResetOffsets();
            RaiseOutsideAction();
        }

        /// <summary>
        /// Resets VerticalOffset and HorizontalOffset properties which fixes the issue with popup not being fully aligned with
        /// window on its location change (when previously moved with mouse).
        /// </summary>
        private void ResetOffsets()
        {
            // Nudging each offset by one and back makes the popup recompute its position relative
            // to the moved window.
            var horizontalOffset = HorizontalOffset;
            HorizontalOffset = horizontalOffset - 1;
            HorizontalOffset = horizontalOffset;


            var verticalOffset = VerticalOffset;
            VerticalOffset = verticalOffset - 1;
            VerticalOffset = verticalOffset;
        }

        private void ParentWindowOnDeactivated(object sender, EventArgs e)
        {
            if (IsOpen)
                RaiseOutsideAction();
        }

        private void TryRaiseOutsideAction(object sender, RoutedEventArgs e)
        {
            if (!IsOpen)
                return;
            
            var originalSource = e.OriginalSource as FrameworkElement;

            // base.IsMouseOver is the popup's own property, while the unqualified call is the
            // static helper below.
            if (!IsMouseOver(originalSource) && !base.IsMouseOver)
                RaiseOutsideAction();
        }

        private void RaiseOutsideAction()
        {
            this.OutsideAction?.Invoke(this, EventArgs.Empty);
        }
        
        private static bool IsMouseOver(FrameworkElement source)
        {
            return source?.GetChildOfType<WindowAwarePopup>() != null;
        }
    }
}
