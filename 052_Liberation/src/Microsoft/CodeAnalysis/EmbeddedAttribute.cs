/*
 * Declares an empty, internal, sealed attribute that is itself marked with EmbeddedAttribute.
 */
namespace Microsoft.CodeAnalysis
{
	[global::Microsoft.CodeAnalysis.EmbeddedAttribute]
	internal sealed class EmbeddedAttribute : global::System.Attribute
	{
	}
}
