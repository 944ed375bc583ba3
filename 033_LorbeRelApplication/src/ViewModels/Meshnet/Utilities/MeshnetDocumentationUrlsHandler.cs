/*
 * Opens meshnet help pages in the browser: each method hands one URL from MeshnetSettings to
 * IBrowser.Open and returns that task without awaiting it. The URL is read from
 * IOptionsMonitor.CurrentValue at call time, so a reloaded setting takes effect on the next call
 * without recreating the handler.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Meshnet;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.ViewModels.Meshnet.Utilities;

public class MeshnetDocumentationUrlsHandler : IMeshnetDocumentationUrlsHandler
{
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<MeshnetSettings> _settings;

    public MeshnetDocumentationUrlsHandler(
        IBrowser browser,
        IOptionsMonitor<MeshnetSettings> settings)
    {
        _browser = browser;
        _settings = settings;
    }

    public Task OpenHowToShareFilePage()
    {
        // Returning the task lets callers await the open and observe any failure from it.
        return _browser.Open(_settings.CurrentValue.HowToShareFilesUrl);
    }

    public Task OpenBenefitsOfSharingFilesPage()
    {
        return _browser.Open(_settings.CurrentValue.BenefitsOfFileSharingOverMeshnetUrl);
    }

    public Task OpenWhatTrafficRoutingPage()
    {
        return _browser.Open(_settings.CurrentValue.WhatTrafficRoutingIsUrl);
    }

    public Task OpenHowToUseRoutingTrafficPage()
    {
        return _browser.Open(_settings.CurrentValue.HowToUseTrafficRoutingUrl);
    }

    public Task OpenLinkingExternalDevicePage()
    {
        return _browser.Open(_settings.CurrentValue.AddExternalDeviceUrl);
    }

    public Task OpenMeshnetDeviceLinkingPage()
    {
        return _browser.Open(_settings.CurrentValue.LinkDeviceUrl);
    }

    /// <summary>
    /// Opens the same AddExternalDeviceUrl setting as OpenLinkingExternalDevicePage.
    /// </summary>
    public Task OpenLinkingExternalDevicesPage()
    {
        return _browser.Open(_settings.CurrentValue.AddExternalDeviceUrl);
    }

    public Task OpenMeshnetFileSharingPermissionPage()
    {
        return _browser.Open(_settings.CurrentValue.FileSharingPermissionsUrl);
    }

    /// <summary>
    /// Opens the same WhatTrafficRoutingIsUrl setting as OpenWhatTrafficRoutingPage.
    /// </summary>
    public Task OpenMeshnetTrafficRoutingPermissionPage()
    {
        return _browser.Open(_settings.CurrentValue.WhatTrafficRoutingIsUrl);
    }

    public Task OpenMeshnetLocalNetworkAccessPermissionPage()
    {
        return _browser.Open(_settings.CurrentValue.LocalNetworkAccessUrl);
    }

    public Task OpenMeshnetRemoteAccessPermissionPage()
    {
        return _browser.Open(_settings.CurrentValue.RemoteAccessPermissionsUrl);
    }

    public Task OpenMeshnetDocumentationPage()
    {
        return _browser.Open(_settings.CurrentValue.MeshnetDocumentationUrl);
    }

    public Task OpenRemoteFilesAndMediaAccessPage()
    {
        return _browser.Open(_settings.CurrentValue.RemoteFilesAndMediaAccessUrl);
    }

    public Task OpenSunsetPage()
    {
        return _browser.Open(_settings.CurrentValue.SunsetUrl);
    }
}
