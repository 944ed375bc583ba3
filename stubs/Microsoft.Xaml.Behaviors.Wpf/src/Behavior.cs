// Stand-in for Microsoft.Xaml.Behaviors.Wpf (not served on NuGet): only the members the tree calls.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Behaviour attached to one element of type T: Attach sets AssociatedObject and calls
    /// OnAttached, Detach calls OnDetaching and clears it.
    /// </summary>
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject is not T associatedObject)
            {
                throw new InvalidOperationException($"{GetType().Name} can only be attached to a {typeof(T).Name}.");
            }

            AssociatedObject = associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
