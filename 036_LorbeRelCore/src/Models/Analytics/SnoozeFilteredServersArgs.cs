/*
 * Filtered-servers event args variant whose AutoParam returns its own fixed code string.
 */
namespace LorbeRel.Core.Models.Analytics
{
    public sealed class SnoozeFilteredServersArgs : FilteredServersArgs
    {
        public override string AutoParam => "791nwic138";
    }
}
