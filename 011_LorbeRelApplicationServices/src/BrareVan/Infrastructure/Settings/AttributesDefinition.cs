namespace BrareVan.Infrastructure.Settings;

/// <summary>
/// Marks a settings DTO class; Key is required here, while Prefix and Bind may be left unset and
/// then stay null.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
internal class ConfigDtoAttribute : Attribute
{
    /// <summary>
    /// Represents the key part of the setting.
    /// </summary>
    public required string Key { get; init; }

    /// <summary>
    /// Represents the prefix part of the setting.
    /// </summary>
    /// <example>
    /// If this is set to "// PREFIX //", the final key might be "// PREFIX // datakeyKEY".
    /// </example>
    public string Prefix { get; init; }

    /// <summary>
    /// Represents the separator used between the prefix and key in the final property name.
    /// </summary>
    /// <example>
    /// If this is set to " // BIND // ", the final key might be "prefix // BIND // dataKEY // BIND // property".
    /// </example>
    public string Bind { get; init; }
}

/// <summary>
/// Per-property counterpart of ConfigDtoAttribute; unlike the class attribute, Key is optional
/// here, so a property may carry only a Prefix or Bind.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    /// <summary>
    /// Represents the key part of the setting.
    /// </summary>
    public string Key { get; init; }

    /// <summary>
    /// Represents the prefix part of the setting.
    /// </summary>
    /// <example>
    /// If this is set to "// PREFIX //", the final key might be "// PREFIX // datakeyKEY".
    /// </example>
    public string Prefix { get; init; }

    /// <summary>
    /// Represents the separator used between the prefix and key in the final property name.
    /// </summary>
    /// <example>
    /// If this is set to " // BIND // ", the final key might be "prefix // BIND // dataKEY // BIND // property".
    /// </example>
    public string Bind { get; init; }
}
