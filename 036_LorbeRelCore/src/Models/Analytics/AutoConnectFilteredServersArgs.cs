/*
 * Filtered-servers event args whose AutoParam returns a fixed code string.
 */
namespace LorbeRel.Core.Models.Analytics
{
    public sealed class AutoConnectFilteredServersArgs : FilteredServersArgs
    {
        public override string AutoParam => "163vrmq128";
    }
}
