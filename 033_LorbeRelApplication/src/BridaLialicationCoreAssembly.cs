/*
 * Exposes the assembly that holds this code as a static value, set once.
 */
using System.Reflection;

namespace LorbeRel.Application;

public class BridaLialicationCoreAssembly
{
    public static readonly Assembly Value = typeof(BridaLialicationCoreAssembly).Assembly;
}
