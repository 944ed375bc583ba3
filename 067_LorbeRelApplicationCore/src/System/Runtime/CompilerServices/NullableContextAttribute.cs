namespace System.Runtime.CompilerServices
{
using System.Linq;
using Microsoft.CodeAnalysis;

// This was copied on purpose from the Microsoft.CodeAnalysis library.

    /// <summary>
    /// Indicates that the compiler has emitted context information for the annotated method, class, or module.
    /// </summary>
    /// <remarks>
    /// As indicated by tooling, this is used to support the C# 8.0 nullable annotations feature.
    /// It is not intended to be used from source.
    /// Can be used on a method, class, or module.
    ///
    /// Preceding statements by the C# team indicate this may be broadened to other languages.
    /// i.e. apply to any C# 8.0 reference type
    /// 
    /// The usage is best defined here
    /// https://github.com/dotnet/roslyn/blob/master/docs/features/nullable-metadata.md
    /// 
    /// public class Base 
    /// {
    ///     // No specific annotations.  Relies on last annotation.
    ///     [NullableContext(2)]
    ///     public class ClassWithObliviousAndNotAnnotated
    /// 	{ 
    /// 		// No annotation on polymorphic. Use [NullableContext(2)] value of 2, 
    /// 		// which indicates  annotated.  In other words the "ruling" value.
    /// 		[Nullable(0)]
    /// 		void Method0<T>(T? t) {}  
    /// 	}
    /// 
    ///     [NullableContext(1)]
    ///     public class ClassWithNotAnnotatedAndAnnotated  
    /// 	{ 
    /// 		// This one has Nullable(1). This indicates that the default of 2 does not apply. 
    /// 		// But instead indicates 1 (not annotated)
    /// 		[Nullable(1)]
    /// 		void Method1<T>(T t) {}  
    /// 	}
    /// } 
    /// </remarks>
    [Embedded]
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Delegate |
        AttributeTargets.Interface |
        AttributeTargets.Method |
        AttributeTargets.Struct,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// Gets the value of the attribute.
        /// 0 if the type is "nullable oblivious", 1 if it's not null, 2 if it can be null
        /// </summary>
        public readonly byte Flag;

        /// <summary>
        /// Initializes an instance of the System.Runtime.CompilerServices.NullableContextAttribute class.
        /// </summary>
        /// <param name="value">Reference-type nullable state for applicable symbols.</param>
        public NullableContextAttribute(byte value)
        {
            // Stored as given. The constructor does not check that the value is 0, 1 or 2.
            this.Flag = value;
        }
    }
}
