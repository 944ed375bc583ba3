/*
 * Declares attributes that carry Key, Prefix and Bind strings: one for classes, whose Key the
 * object initializer must set, and one for properties.
 */
namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Class)]
internal class ConfigDtoAttribute : Attribute
{
    public required string Key { get; init; }

    public string Prefix { get; init; }

    public string Bind { get; init; }
}

[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    public string Key { get; init; }

    public string Prefix { get; init; }

    public string Bind { get; init; }
}
