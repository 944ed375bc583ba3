#pragma warning disable
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// Default nullability flag for members inside the marked construct that carry no
        /// NullableAttribute of their own.
        /// </summary>
        public readonly byte Flag;

        // Summary:
        //     Initializes a new instance of the System.Runtime.CompilerServices.NullableContextAttribute
        //     class.
        //
        // Parameters:
        //   flag:
        //     The default nullable flag for constructs.
        public NullableContextAttribute(byte flag)
        {
            // Stored unchanged; no range check is made on the byte.
            Flag = flag;
        }
    }
}
