using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Melranex.UI.Controls.MVVM;

namespace LorbeRel.Application.Localization.Internal;

/// <summary>
/// translation helper.
/// </summary>
internal static class TranslationHelper
{
    /// <summary>
    /// The binding clone method info.
    /// </summary>
    private static readonly System.Reflection.MethodInfo _bindingCloneMethodInfo = typeof(BindingBase).GetMethod("Clone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!;

    /// <summary>
    /// The create from string.
    /// </summary>
    /// <param name="extension">The extension.</param>
    /// <param name="serviceProvider">The service provider.</param>
    /// <returns>result object.</returns>
    internal static object? CreateFromString(ResourceTranslateExtension extension, IServiceProvider serviceProvider)
    {
        // Each use site gets its own handler. The binding is its only strong reference, which
        // keeps the weak listener alive for as long as the binding exists.
        var binding = new Binding(nameof(StringTranslationHandler.Value))
        {
            Source = new StringTranslationHandler(extension.Key),
            Mode = BindingMode.OneWay,
            StringFormat = extension.StringFormat,
        };

        // The binding applies StringFormat, which defaults to "{0}" and so leaves the text
        // unchanged.
        return binding.ProvideValue(serviceProvider);
    }

    /// <summary>
    /// The create from binding.
    /// </summary>
    /// <param name="extension">The extension.</param>
    /// <param name="serviceProvider">The service provider.</param>
    /// <param name="target">The target.</param>
    /// <returns>result object.</returns>
    internal static object? CreateFromBinding(ResourceTranslateExtension extension, IServiceProvider serviceProvider, IProvideValueTarget target)
    {
        // A Binding from XAML may already be sealed, and setting Converter on a sealed binding
        // throws. The non-public Clone gives an unsealed copy that keeps the original mode.
        Binding binding = (Binding)_bindingCloneMethodInfo.Invoke(extension.Binding!, new object[] { extension.Binding!.Mode });
        var targetObject = (DependencyObject)target.TargetObject;
        var targetProperty = (DependencyProperty)target.TargetProperty;

        // An unset local value means nothing is assigned locally yet.
        if (targetObject.ReadLocalValue(targetProperty).Equals(DependencyProperty.UnsetValue))
        {
            PropertyChangeNotifier propertyChangeNotifier = new PropertyChangeNotifier(targetObject, targetProperty.Name);
            propertyChangeNotifier.ValueChanged += (object? _, EventArgs _) =>
            {
                // The binding is put back only when the property has lost its local value, for
                // example after ClearValue.
                if (targetObject.ReadLocalValue(targetProperty).Equals(DependencyProperty.UnsetValue))
                {
                    BindingOperations.SetBinding(targetObject, targetProperty, binding);
                }
            };
        }

        // Converter must be set before ProvideValue, which seals the binding.
        binding.Converter = new TranslationConverter(new BindingTranslationHandler(target), extension);
        ((BindingExpression)binding.ProvideValue(serviceProvider)).UpdateTarget();

        // The expression returned here is what the XAML loader assigns to the target property.
        return binding.ProvideValue(serviceProvider);
    }

    /// <summary>
    /// The translation converter.
    /// </summary>
    private class TranslationConverter : IValueConverter
    {
        /// <summary>
        /// The extension.
        /// </summary>
        private ResourceTranslateExtension _extension;

        /// <summary>
        /// The handler.
        /// </summary>
        private readonly TranslationHandlerBase _handler;

        /// <summary>
        /// The translation manager.
        /// </summary>
        private readonly TranslationManager _translationManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationConverter"/> class.
        /// </summary>
        /// <param name="handler">The handler.</param>
        /// <param name="extension">The extension.</param>
        public TranslationConverter(TranslationHandlerBase handler, ResourceTranslateExtension extension)
        {
            _extension = extension;
            // The handler is stored so it stays reachable from the binding. Without this it could
            // be collected and stop refreshing.
            _handler = handler;
            _translationManager = TranslationManagerProvider.GetSingletonManager();
        }

        /// <summary>
        /// The convert.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>converted object.</returns>
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // The original converter occupied the slot this converter now uses, so it is run here
            // first, with its own ConverterParameter.
            if (_extension.Binding?.Converter != null)
            {
                value = _extension.Binding.Converter.Convert(value, targetType, _extension.Binding.ConverterParameter, culture);
            }

            // The value's text is used as the key, and a null value takes the fallback path.
            var targetValue = _translationManager.Translate(value?.ToString());

            // With StringFormat "Status: {0}" and the translation "Connected", the result is
            // "Status: Connected".
            if (!string.IsNullOrEmpty(_extension.StringFormat))
            {
                targetValue = string.Format(_extension.StringFormat, targetValue);
            }

            return targetValue;
        }

        /// <summary>
        /// The convert back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>converted object.</returns>
        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Translated text cannot be mapped back to a key or value.
            throw new NotSupportedException();
        }
    }
}
