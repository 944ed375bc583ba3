/*
 * Marks a class with a required Key and optional Prefix and Bind strings.
 */
using System;

namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Class)]
internal class ConfigDtoAttribute : Attribute
{
    public required string Key { get; init; }
    public string Prefix { get; init; }
    public string Bind { get; init; }
}
