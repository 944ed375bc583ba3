using System.Windows.Data;
using System.Windows.Markup;
using LorbeRel.Application.Localization.Internal;

namespace LorbeRel.Application.Localization;

/// <summary>
/// Provides extensions on Binding to support localization.
/// </summary>
public class ResourceTranslateExtension : MarkupExtension
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ResourceTranslateExtension"/> class.
    /// </summary>
    public ResourceTranslateExtension()
    {
        // Key is left for XAML to assign through the property setter.
        Key = null;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ResourceTranslateExtension"/> class.
    /// </summary>
    /// <param name="key">The translation key.</param>
    /// <param name="stringFormat">The string format.</param>
    public ResourceTranslateExtension(Enum key, string stringFormat)
    {
        // The enum member name becomes the key; a value named Connect gives the key "Connect".
        Key = key.ToString();
        StringFormat = stringFormat;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ResourceTranslateExtension"/> class.
    /// </summary>
    /// <param name="key">The translation key.</param>
    public ResourceTranslateExtension(Enum key)
    {
        Key = key.ToString();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ResourceTranslateExtension"/> class.
    /// </summary>
    /// <param name="binding">The binding.</param>
    public ResourceTranslateExtension(Binding binding)
    {
        Binding = binding;
        Key = null;
    }

    /// <summary>
    /// Gets or sets the string format.
    /// </summary>
    /// <value>The string format.</value>
    [ConstructorArgument("stringFormat")]
    public string StringFormat { get; set; } = "{0}";

    /// <summary>
    /// Gets or sets translation key.
    /// </summary>
    /// <value>The key.</value>
    [ConstructorArgument("key")]
    public string? Key { get; set; }

    /// <summary>
    /// Gets the binding.
    /// </summary>
    /// <value>The binding.</value>
    [ConstructorArgument("binding")]
    public Binding? Binding { get; }

    /// <summary>
    /// Provides the translated value.
    /// </summary>
    /// <param name="serviceProvider">The service provider.</param>
    /// <returns>Binded object.</returns>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        var target = (IProvideValueTarget?)serviceProvider.GetService(typeof(IProvideValueTarget));
        // Inside a template the target object is SharedDp. Returning the extension itself makes
        // WPF call ProvideValue again for each control created from the template.
        if (target.TargetObject.GetType().FullName == "System.Windows.SharedDp")
        {
            return this;
        }

        // A binding takes precedence over Key, so the bound value is translated and Key is not
        // used.
        if (Binding != null)
        {
            return TranslationHelper.CreateFromBinding(this, serviceProvider, target);
        }

        return TranslationHelper.CreateFromString(this, serviceProvider);
    }
}
