/*
 * Attribute for properties that carries optional Key, Prefix and Bind strings, none of them
 * required.
 */
using System;

namespace BrareVan.Infrastructure.Settings
{
    [AttributeUsage(AttributeTargets.Property)]
    internal class ConfigPropertyAttribute : Attribute
    {
        public string? Key { get; init; }
        public string? Prefix { get; init; }
        public string? Bind { get; init; }
    }
}
