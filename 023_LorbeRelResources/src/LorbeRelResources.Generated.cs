/*
 * Publishes the assembly that contains this class through one static field.
 */
#pragma warning disable CS1591, CS0108, CS0162
#nullable enable
using System.Reflection;

namespace LorbeRel.Resources;

public static class LorbeRelResources
{
    /// <summary>
    /// Resolved once, when the class is first initialized.
    /// </summary>
    public static readonly Assembly Assembly = typeof(LorbeRelResources).Assembly;
}
