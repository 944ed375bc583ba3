using System;
using System.Windows;
using System.Windows.Data;

namespace Melranex.UI.Controls.MVVM;

/// <summary>
/// Raises ValueChanged whenever a property (a dependency property included) of the watched object
/// changes, by binding the property into a Value property of its own.
/// </summary>
public sealed class PropertyChangeNotifier : DependencyObject
{
    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(nameof(Value), typeof(object), typeof(PropertyChangeNotifier), new PropertyMetadata(null, OnValueChanged));

    public PropertyChangeNotifier(DependencyObject propertySource, string propertyName)
    {
        BindingOperations.SetBinding(this, ValueProperty, new Binding(propertyName) { Source = propertySource, Mode = BindingMode.OneWay });
    }

    public event EventHandler? ValueChanged;

    public object? Value
    {
        get => GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        ((PropertyChangeNotifier)d).ValueChanged?.Invoke(d, EventArgs.Empty);
}
