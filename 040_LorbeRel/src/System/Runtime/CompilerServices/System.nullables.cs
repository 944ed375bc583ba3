/*
 * Internal definitions of the two attributes that C# nullable reference annotations are written
 * with. Each one keeps its constructor arguments in a public readonly field.
 */
using System;

namespace System.Runtime.CompilerServices
{
#pragma warning disable 1591
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;
        /// <summary>
        /// A single flag is wrapped in a one-element array, so NullableFlags is an array whichever
        /// constructor is used.
        /// </summary>
        public NullableAttribute(byte a) => this.NullableFlags = new[] { a };
        public NullableAttribute(byte[] a) => this.NullableFlags = a;
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Delegate, AllowMultiple = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;
        public NullableContextAttribute(byte a) => this.Flag = a;
    }
#pragma warning restore 1591
}
