/*
 * Marks a class as a configuration data object that carries a required key and optional prefix and
 * bind strings.
 */
#nullable disable
using System;

namespace BrareVan.Infrastructure.Settings
{
    [AttributeUsage(AttributeTargets.Class)]
    internal class ConfigDtoAttribute : System.Attribute
    {
        public required string Key { get; init; }

        public string Prefix { get; init; }

        public string Bind { get; init; }
    }
}
