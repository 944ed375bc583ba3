/*
 * Declares an internal sealed attribute in System.Runtime.CompilerServices that stores one name
 * string, set by its constructor and read back through Name. It may appear at most once per
 * target, is not inherited, and can be placed on types, members, events and delegates.
 */
using System;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum |
        AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field |
        AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate,
        AllowMultiple = false, Inherited = false)]
    internal sealed class ExtensionMarkerAttribute : Attribute
    {
        /// <summary>
        /// Being readonly, the name cannot change after construction.
        /// </summary>
        private readonly string _Name;

        public string Name { get { return _Name; } }

        // This is just a marker, shouldn't be ever instantiated.
        public ExtensionMarkerAttribute(string name) { _Name = name; }
    }
}
