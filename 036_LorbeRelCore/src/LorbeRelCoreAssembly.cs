/*
 * Exposes this library's assembly through one static field for reflection lookups.
 */
namespace LorbeRel.Core
{
    public static class LorbeRelCoreAssembly
    {
        public static readonly System.Reflection.Assembly Value = typeof(LorbeRelCoreAssembly).Assembly;
    }
}
