/*
 * Three banner states. Hidden is first, so it is the default value.
 */
namespace LorbeRel.Application.ViewModels.Meshnet.Enums;

public enum MeshnetBannersState
{
    Hidden,
    ShowInfo,
    ShowLinkDevices,
}
