/*
 * Module-level attribute holding a single integer, Version, which its constructor sets once into a
 * read-only field.
 */
using System;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        public RefSafetyRulesAttribute(int P0)
        {
            this.Version = P0;
        }
    }
}
