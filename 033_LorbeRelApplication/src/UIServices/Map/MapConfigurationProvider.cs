using System.IO;
using System.Threading.Tasks;
using Melranex.UI.Controls.Theming;
using LorbeRel.Application.UIServices.Map.Abstractions;
using LorbeRel.Application.ViewModels.Map;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.UIServices.Map;

public class MapConfigurationProvider : IMapConfigurationProvider
{
    private readonly IRemoteConfigSettingsManager _remoteConfigSettingsManager;

    public MapConfigurationProvider(IRemoteConfigSettingsManager remoteConfigSettingsManager)
    {
        _remoteConfigSettingsManager = remoteConfigSettingsManager;
    }

    /// <summary>
    /// A new object on each call, with fixed values that match the bundled map image.
    /// </summary>
    public MapConfiguration GetMapConfiguration()
    {
        // default map file parameters
        return new MapConfiguration
        {
            MapWidth = 640, // as in the map png file
            MapHeight = 640, // as in the map png file
            VisibleMapHeight = 500, // as in map file
            VisibleMapWidth = 640, // as in map file
            LongitudeShift = -19.48, // as in our server locations in files
            MinScale = 1, // minimum scale applied by MapControl
            MaxScale = 10, // maximum scale applied by MapControl
            DefaultZoomLevel = 3, // default zoom level applied by map
            DefaultScale = 4, // default map scale
        };
    }

    /// <summary>
    /// An empty or blank remote map name gives empty paths for both themes.
    /// </summary>
    public async Task<RemoteMapLocation> GetRemoteMapLocationAsync()
    {
        var remoteMapName = await _remoteConfigSettingsManager.GetRemoteMapName();

        if (string.IsNullOrWhiteSpace(remoteMapName))
        {
            return new RemoteMapLocation(string.Empty, string.Empty);
        }

        var darkMapFileUri = GetRemoteMapLocation(Theme.Dark, remoteMapName);
        var lightMapFileUri = GetRemoteMapLocation(Theme.Light, remoteMapName);

        // The light path comes first here, matching the constructor's light, dark argument order.
        return new RemoteMapLocation(lightMapFileUri, darkMapFileUri);
    }

    /// <summary>
    /// The theme name is lower-cased before it is placed into the file name pattern.
    /// </summary>
    private string GetRemoteMapLocation(Theme appTheme, string remoteMapName)
    {
        var mapFileName = string.Format(
            ConstResources.MapNameScheme,
            remoteMapName,
            appTheme.ToString().ToLower());

        return Path.Combine(
            ConstResources.RemoteMapDirectory,
            mapFileName);
    }
}
