/*
 * Meshnet toggle: enabled, disabled, or a change still in progress.
 */
namespace LorbeRel.Application.Core.ViewModels.Meshnet.Enums
{
    public enum MeshnetToggleState
    {
        Enabled,
        Disabled,
        InProgress
    }
}
