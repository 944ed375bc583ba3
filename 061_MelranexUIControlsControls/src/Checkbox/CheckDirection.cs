namespace Melranex.UI.Controls.Controls.Checkbox;

/// <summary>
/// Which way a toggle switch is moving into its indeterminate (busy) state, or Stable when it rests.
/// </summary>
public enum CheckDirection
{
    Stable,
    CheckedToIndeterminate,
    UncheckedToIndeterminate,
}
