/*
 * Marks a property with optional Key, Prefix and Bind strings.
 */
using System;

namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    public string Key { get; init; }
    public string Prefix { get; init; }
    public string Bind { get; init; }
}
