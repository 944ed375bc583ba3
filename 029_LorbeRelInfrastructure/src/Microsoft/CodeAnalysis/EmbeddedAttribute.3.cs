/*
 * Declares an empty, sealed attribute usable on assemblies, modules, types, members and delegates,
 * and marks it with itself; the C# compiler treats types carrying this attribute as hidden from
 * other assemblies.
 */
#nullable enable

namespace Microsoft.CodeAnalysis;

[global::Microsoft.CodeAnalysis.Embedded]
[global::System.AttributeUsage(global::System.AttributeTargets.Assembly | global::System.AttributeTargets.Module | global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Event | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Delegate)]
internal sealed class EmbeddedAttribute : global::System.Attribute
{
}
