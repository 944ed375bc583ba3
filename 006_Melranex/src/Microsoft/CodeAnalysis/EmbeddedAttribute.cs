/*
 * Declares an empty, sealed, internal marker attribute with no members.
 */
namespace Microsoft.CodeAnalysis
{
	internal sealed class EmbeddedAttribute : System.Attribute
	{
	}
}
