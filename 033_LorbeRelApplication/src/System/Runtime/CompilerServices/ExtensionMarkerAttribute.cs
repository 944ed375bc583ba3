/*
 * Declares an internal attribute that stores one name string. It can be placed once on a class,
 * struct, enum, method, property, field, event, interface or delegate, and derived classes do not
 * inherit it.
 */
using System;

namespace System.Runtime.CompilerServices
{
#pragma warning disable S101, SA1649, CS9113
    [AttributeUsage(AttributeTargets.Class |
      AttributeTargets.Struct |
      AttributeTargets.Enum |
      AttributeTargets.Method |
      AttributeTargets.Property |
      AttributeTargets.Field |
      AttributeTargets.Event |
      AttributeTargets.Interface |
      AttributeTargets.Delegate, Inherited = false, AllowMultiple = false)]
    internal sealed class ExtensionMarkerAttribute(string name) : Attribute
    {
        public string Name { get; } = name;
    }
#pragma warning restore S101, SA1649, CS9113
}
