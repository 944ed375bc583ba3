/*
 * Declares an empty, internal, sealed attribute in System.Runtime.CompilerServices, marked with
 * EmbeddedAttribute.
 */
namespace System.Runtime.CompilerServices
{
	[global::Microsoft.CodeAnalysis.Embedded]
	internal sealed class IsReadOnlyAttribute : Attribute
	{
	}
}
