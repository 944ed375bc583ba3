/*
 * Split tunneling modes. VpnDisabledForApps (1) and VpnEnabledForApps (2) match
 * ServiceSplitTunnelingMode's numbers, no member is 0, so default(SplitTunnelingMode) has no name,
 * and Exclude through included_apps_only run 3 to 7.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;
namespace LorbeRel.Core.Models.SplitTunneling;
public enum SplitTunnelingMode
{
    [TranslationKey(TranslationKeys.Set_Application_Label_SplitTunneling_RestrictApp_Vpn_Disabled)]
    VpnDisabledForApps = 1,
    [TranslationKey(TranslationKeys.Set_Application_Label_SplitTunneling_RestrictApp_Vpn_Enabled)]
    VpnEnabledForApps = 2,

    // Members the application's callers use
    Exclude,
    Include,
    Mode2,
    excluded_apps_only,
    included_apps_only
}
