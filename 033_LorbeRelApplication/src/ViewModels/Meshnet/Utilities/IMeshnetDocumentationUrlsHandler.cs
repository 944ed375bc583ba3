using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.Meshnet.Utilities;

/// <summary>
/// Interface that is used to open documentation pages for Meshnet.
/// </summary>
public interface IMeshnetDocumentationUrlsHandler
{
    /// <summary>
    /// Opens help page of how to share files
    /// </summary>
    Task OpenHowToShareFilePage();

    /// <summary>
    /// Open help page of sharing files with "Meshnet"
    /// </summary>
    Task OpenBenefitsOfSharingFilesPage();

    /// <summary>
    /// Open help page of routing traffic page
    /// </summary>
    Task OpenWhatTrafficRoutingPage();

    /// <summary>
    /// Open help page of how to use routing traffic page
    /// </summary>
    Task OpenHowToUseRoutingTrafficPage();

    /// <summary>
    /// Open help page of linking external device
    /// </summary>
    Task OpenLinkingExternalDevicePage();

    /// <summary>
    /// Open help page of how to link your device in meshnet
    /// </summary>
    Task OpenMeshnetDeviceLinkingPage();

    /// <summary>
    /// Open help page of how to use meshnet "When your device is connected via Meshnet" - linking external devices
    /// </summary>
    Task OpenLinkingExternalDevicesPage();

    /// <summary>
    /// Open help page of "Allow devices you connect from to use the VPN server of your current location"
    /// </summary>
    Task OpenMeshnetRemoteAccessPermissionPage();

    /// <summary>
    /// Open help page of "Allow local network access on your linked devices"
    /// </summary>
    Task OpenMeshnetLocalNetworkAccessPermissionPage();

    /// <summary>
    /// Open help page of "Allow traffic routing on your device"
    /// </summary>
    Task OpenMeshnetTrafficRoutingPermissionPage();

    /// <summary>
    /// Open help page of "Allow file sharing to your device"
    /// </summary>
    Task OpenMeshnetFileSharingPermissionPage();

    /// <summary>
    /// Open help page of documentation of Meshnet
    /// </summary>
    Task OpenMeshnetDocumentationPage();

    /// <summary>
    /// Open help page of "Allow access to your remote files and media"
    /// </summary>
    Task OpenRemoteFilesAndMediaAccessPage();

    /// <summary>
    /// Open the page about Meshnet being retired
    /// </summary>
    Task OpenSunsetPage();
}
