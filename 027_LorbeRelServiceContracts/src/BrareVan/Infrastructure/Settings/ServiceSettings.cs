/*
 * Declares two attributes that tag a settings class and its properties with a key, an optional
 * prefix and an optional bind value; ConfigDto requires Key, ConfigProperty does not.
 */
namespace BrareVan.Infrastructure.Settings;

using System;

/// <summary>
/// Marks POCO class as settings root
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
internal class ConfigDtoAttribute : Attribute
{
    public required string Key { get; init; }

    public string? Prefix { get; init; }

    public string? Bind { get; init; }
}

[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    public string? Key { get; init; }

    public string? Prefix { get; init; }

    public string? Bind { get; init; }
}
