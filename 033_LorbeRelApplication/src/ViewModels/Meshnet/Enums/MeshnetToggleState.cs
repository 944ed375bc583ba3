/*
 * Three states for the Meshnet toggle, with InProgress besides Enabled and Disabled.
 */
namespace LorbeRel.Application.ViewModels.Meshnet.Enums;

public enum MeshnetToggleState
{
    Enabled,
    Disabled,
    InProgress
}
