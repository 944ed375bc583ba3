/*
 * Opens Meshnet help pages in the browser. Each method asks the remote-config settings manager for
 * one URL and then passes it to the browser, awaiting both steps. The browser is therefore called
 * only after the lookup completes, and an exception from the lookup ends the call before anything
 * opens. No URL is cached, so every call fetches it again.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using IMeshnetDocumentationUrlsHandler = LorbeRel.Application.ViewModels.Meshnet.Utilities.IMeshnetDocumentationUrlsHandler;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;

public class MeshnetDocumentationUrlsHandler : IMeshnetDocumentationUrlsHandler
{
    private readonly IBrowser _browser;
    private readonly IRemoteConfigSettingsManager _settingsManager;

    /// <summary>
    /// Both dependencies are stored as given, and every method uses both of them.
    /// </summary>
    public MeshnetDocumentationUrlsHandler(IBrowser browser, IRemoteConfigSettingsManager settingsManager)
    {
        _browser = browser;
        _settingsManager = settingsManager;
    }

    public async Task OpenHowToShareFilePage()
    {
        var meshnetHowToShareFilesUrl = await _settingsManager.GetMeshnetHowToShareFilesUrl();
        await _browser.Open(meshnetHowToShareFilesUrl);
    }

    public async Task OpenBenefitsOfSharingFilesPage()
    {
        var benefitsOfFileSharingOverMeshnetUrl = await _settingsManager.GetBenefitsOfFileSharingOverMeshnetUrl();
        await _browser.Open(benefitsOfFileSharingOverMeshnetUrl);
    }

    public async Task OpenWhatTrafficRoutingPage()
    {
        var meshnetWhatTrafficRoutingIsUrl = await _settingsManager.GetMeshnetWhatTrafficRoutingIsUrl();
        await _browser.Open(meshnetWhatTrafficRoutingIsUrl);
    }

    public async Task OpenHowToUseRoutingTrafficPage()
    {
        var meshnetHowToUseTrafficRoutingUrl = await _settingsManager.GetMeshnetHowToUseTrafficRoutingUrl();
        await _browser.Open(meshnetHowToUseTrafficRoutingUrl);
    }

    /// <summary>
    /// Resolves the same URL as OpenLinkingExternalDevicesPage, so the two methods open the same
    /// page.
    /// </summary>
    public async Task OpenLinkingExternalDevicePage()
    {
        var meshnetAddExternalDeviceUrl = await _settingsManager.GetMeshnetAddExternalDeviceUrl();
        await _browser.Open(meshnetAddExternalDeviceUrl);
    }

    public async Task OpenMeshnetDeviceLinkingPage()
    {
        var url = await _settingsManager.GetMeshnetLinkDeviceUrl();
        await _browser.Open(url);
    }

    /// <summary>
    /// Because Open is awaited, the returned task completes only after the browser call has
    /// finished.
    /// </summary>
    public async Task OpenLinkingExternalDevicesPage()
    {
        var addExternalDeviceUrl = await _settingsManager.GetMeshnetAddExternalDeviceUrl();
        await _browser.Open(addExternalDeviceUrl);
    }

    /// <summary>
    /// The file-sharing and traffic-routing permission pages come from separate settings getters,
    /// so each one can point at its own URL.
    /// </summary>
    public async Task OpenMeshnetFileSharingPermissionPage()
    {
        var permissionsUrl = await _settingsManager.GetMeshnetFileSharingPermissionsUrl();
        await _browser.Open(permissionsUrl);
    }

    public async Task OpenMeshnetTrafficRoutingPermissionPage()
    {
        var permissionsUrl = await _settingsManager.GetMeshnetTrafficRoutingPermissionsUrl();
        await _browser.Open(permissionsUrl);
    }

    public async Task OpenMeshnetLocalNetworkAccessPermissionPage()
    {
        var accessUrl = await _settingsManager.GetMeshnetLocalNetworkAccessUrl();
        await _browser.Open(accessUrl);
    }

    public async Task OpenMeshnetRemoteAccessPermissionPage()
    {
        var permissionsUrl = await _settingsManager.GetMeshnetRemoteAccessPermissionsUrl();
        await _browser.Open(permissionsUrl);
    }

    /// <summary>
    /// Opens the general documentation page. OpenRemoteFilesAndMediaAccessPage reuses the variable
    /// name but fetches a different setting.
    /// </summary>
    public async Task OpenMeshnetDocumentationPage()
    {
        var documentationUrl = await _settingsManager.GetMeshnetDocumentationUrl();
        await _browser.Open(documentationUrl);
    }

    public async Task OpenRemoteFilesAndMediaAccessPage()
    {
        var documentationUrl = await _settingsManager.GetRemoteFilesAndMediaAccessUrl();
        await _browser.Open(documentationUrl);
    }
}
