// Stand-in for Caliburn.Micro's WPF part (not served on NuGet): only the members the tree calls.
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    /// <summary>
    /// View.Model on a ContentControl shows the located, bound view of the model it is set to;
    /// View.Context names the host, so a model shown in several hosts has one view in each (the
    /// hosts inside that view, such as a conductor's active item, take the same context).
    /// </summary>
    public static class View
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.RegisterAttached("Model", typeof(object), typeof(View), new PropertyMetadata(null, OnModelChanged));

        public static readonly DependencyProperty ContextProperty =
            DependencyProperty.RegisterAttached("Context", typeof(object), typeof(View), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnContextChanged));

        public static object? GetModel(DependencyObject d) => d.GetValue(ModelProperty);

        public static void SetModel(DependencyObject d, object? value) => d.SetValue(ModelProperty, value);

        public static object? GetContext(DependencyObject d) => d.GetValue(ContextProperty);

        public static void SetContext(DependencyObject d, object? value) => d.SetValue(ContextProperty, value);

        private static void OnModelChanged(DependencyObject targetLocation, DependencyPropertyChangedEventArgs args)
        {
            if (targetLocation is not ContentControl host || ReferenceEquals(args.OldValue, args.NewValue))
            {
                return;
            }

            Show(host, args.NewValue);
        }

        private static void OnContextChanged(DependencyObject targetLocation, DependencyPropertyChangedEventArgs args)
        {
            if (targetLocation is ContentControl host && !Equals(args.OldValue, args.NewValue) && GetModel(host) is { } model)
            {
                Show(host, model);
            }
        }

        private static void Show(ContentControl host, object? model)
        {
            if (model == null)
            {
                host.Content = null;
                return;
            }

            var context = GetContext(host);
            var view = ViewLocator.LocateForModel(model, host, context);
            ViewModelBinder.Bind(model, view, context);
            host.Content = view;
        }
    }
}
