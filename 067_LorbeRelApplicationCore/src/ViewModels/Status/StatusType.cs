/*
 * Protection status categories, ranging from unprotected through protected to failed and meshnet.
 */
namespace LorbeRel.Application.Core.ViewModels.Status;

public enum StatusType
{
    Unprotected,
    Disabled,
    Connecting,
    AutoConnect,
    Protected,
    Paused,
    Failed,
    Meshnet
}
