/*
 * Behavior that moves keyboard focus to its element whenever that element is both loaded and
 * visible. It checks this on load and on every visibility change, and removes both handlers on
 * detach.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace LorbeRel.Controls.Common
{
    public class FocusWhenVisibleBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            AssociatedObject.Loaded += Loaded;
            AssociatedObject.IsVisibleChanged += VisibleChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= Loaded;
            AssociatedObject.IsVisibleChanged -= VisibleChanged;
        }

        private void Loaded(object sender, RoutedEventArgs e)
        {
            TryFocus();
        }

        private void VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TryFocus();
        }

        private void TryFocus()
        {
            // Either event can arrive first, so both states are required before Focus is called.
            if (AssociatedObject.IsLoaded && AssociatedObject.IsVisible)
            {
                AssociatedObject.Focus();
            }
        }
    }
}
