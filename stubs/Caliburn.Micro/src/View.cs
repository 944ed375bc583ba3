// Stand-in for Caliburn.Micro's WPF part (not served on NuGet): only the members the tree calls.
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    /// <summary>
    /// View.Model on a ContentControl shows the located, bound view of the model it is set to.
    /// </summary>
    public static class View
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.RegisterAttached("Model", typeof(object), typeof(View), new PropertyMetadata(null, OnModelChanged));

        public static object? GetModel(DependencyObject d) => d.GetValue(ModelProperty);

        public static void SetModel(DependencyObject d, object? value) => d.SetValue(ModelProperty, value);

        private static void OnModelChanged(DependencyObject targetLocation, DependencyPropertyChangedEventArgs args)
        {
            if (targetLocation is not ContentControl host || ReferenceEquals(args.OldValue, args.NewValue))
            {
                return;
            }

            if (args.NewValue == null)
            {
                host.Content = null;
                return;
            }

            var view = ViewLocator.LocateForModel(args.NewValue, targetLocation, null);
            ViewModelBinder.Bind(args.NewValue, view, null);
            host.Content = view;
        }
    }
}
