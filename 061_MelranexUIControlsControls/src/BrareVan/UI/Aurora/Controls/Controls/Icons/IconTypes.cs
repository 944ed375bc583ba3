/*
 * Names the icons a control can show; None comes first and so is the default value 0. Each of the
 * Node icons comes in _LG, _MD and _SM variants.
 */
namespace BrareVan.UI.Aurora.Controls.Controls.Icons;

/// <summary>
/// The icons of the Aurora control set.
/// </summary>
public enum IconTypes
{
    None,
    FilesharingStartDefaultActive,
    FilesharingStartDefaultInactive,
    FolderDefault,
    FolderDownload,
    NodeAndroid_LG,
    NodeAndroid_MD,
    NodeAndroid_SM,
    NodeIos_LG,
    NodeIos_MD,
    NodeIos_SM,
    NodeLinux_LG,
    NodeLinux_MD,
    NodeLinux_SM,
    NodeMac_LG,
    NodeMac_MD,
    NodeMac_SM,
    NodeUnknown_LG,
    NodeUnknown_MD,
    NodeUnknown_SM,
    NodeWindows_LG,
    NodeWindows_MD,
    NodeWindows_SM,
    supportCenterActive,
    supportCenterInactive,
}
