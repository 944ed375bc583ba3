/*
 * Internal attribute that holds one name string, set in the constructor and exposed read-only. It
 * applies to types, members, events and delegates, can be used at most once per target and is not
 * inherited.
 */
namespace System.Runtime.CompilerServices;

[AttributeUsage(
    AttributeTargets.Class
        | AttributeTargets.Struct
        | AttributeTargets.Enum
        | AttributeTargets.Method
        | AttributeTargets.Property
        | AttributeTargets.Field
        | AttributeTargets.Event
        | AttributeTargets.Interface
        | AttributeTargets.Delegate,
    AllowMultiple = false,
    Inherited = false
)]
internal sealed class ExtensionMarkerAttribute : Attribute
{
    public string Name
    {
        get;
    }

    public ExtensionMarkerAttribute(string name)
    {
        Name = name;
    }
}
