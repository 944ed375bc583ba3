/*
 * Backs a banner about the Meshnet sunset. Its visibility is read live from the Meshnet feature
 * config, and a command built by the command factory opens the sunset page through the
 * documentation URL handler.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.MeshnetShared;
public class MeshnetSunsetBannerComponentViewModel : Caliburn.Micro.Screen
{
    private readonly IOptionsMonitor<MeshnetFeatureConfig> _featureConfig;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    public MeshnetSunsetBannerComponentViewModel(
        IOptionsMonitor<MeshnetFeatureConfig> featureConfig,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ICommandFactory commandFactory)
    {
        _featureConfig = featureConfig;
        _documentationUrlsHandler = documentationUrlsHandler;
        // The factory wraps the OpenSunsetPageCommand method under a fixed command name, so the
        // view binds to the property and not to the method.
        OpenMeshnetSunsetPageCommand = commandFactory.Create("OpenSunsetPageCommand", OpenSunsetPageCommand);
    }

    public IAsyncRelayCommand OpenMeshnetSunsetPageCommand { get; }

    /// <summary>
    /// Read from CurrentValue on every access, so a config change shows on the next read, but no
    /// change notification is raised for it.
    /// </summary>
    public bool IsEnabled => _featureConfig.CurrentValue.MeshnetSunsetBannerEnabled;

    /// <summary>
    /// The command's cancellation token is not passed on; the handler alone decides how the page
    /// opens.
    /// </summary>
    public Task OpenSunsetPageCommand(CancellationToken cancellation)
        => _documentationUrlsHandler.OpenSunsetPage();
}
