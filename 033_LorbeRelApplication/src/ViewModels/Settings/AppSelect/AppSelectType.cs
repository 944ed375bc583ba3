/*
 * App selection contexts. Unknown is first, so it is the default value.
 */
namespace LorbeRel.Application.ViewModels.Settings.AppSelect;

public enum AppSelectType
{
    Unknown,
    KillSwitch,
    SplitTunneling,
}
