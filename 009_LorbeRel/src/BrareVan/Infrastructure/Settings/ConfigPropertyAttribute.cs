/*
 * Marks a property for configuration mapping; unlike the class-level attribute, its key is
 * optional.
 */
#nullable disable
using System;

namespace BrareVan.Infrastructure.Settings
{
    [AttributeUsage(AttributeTargets.Property)]
    internal class ConfigPropertyAttribute : System.Attribute
    {
        public string Key { get; init; }

        public string Prefix { get; init; }

        public string Bind { get; init; }
    }
}
