/*
 * Marks a single property for configuration; unlike the class-level marker, every setting here,
 * Key included, is optional.
 */
using System;

namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    public string? Key { get; init; }
    public string? Prefix { get; init; }
    public string? Bind { get; init; }
}
