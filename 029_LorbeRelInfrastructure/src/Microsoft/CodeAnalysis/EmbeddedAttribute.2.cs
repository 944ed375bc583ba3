using System;

namespace Microsoft.CodeAnalysis;

/// <summary>
/// An embedded attribute which is added to all projects.
/// </summary>
[Embedded]
[AttributeUsage(AttributeTargets.Class
              | AttributeTargets.Struct
              | AttributeTargets.Enum
              | AttributeTargets.Interface)
]
internal sealed class EmbeddedAttribute : Attribute
{
}
