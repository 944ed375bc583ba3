/*
 * Exposes the assembly that contains this class, so other code can reach this project's types
 * through one static value.
 */
using System.Reflection;

namespace LorbeRel.Application.Core
{
    public class BridaLialicationCoreAssembly
    {
        public static readonly Assembly Value = typeof(BridaLialicationCoreAssembly).Assembly;
    }
}
