/*
 * Declares an empty, sealed marker attribute that may be placed on any target.
 */
using System;

namespace Microsoft.CodeAnalysis
{
  [AttributeUsage(AttributeTargets.All)]
  internal sealed class EmbeddedAttribute : System.Attribute
  {
  }
}
