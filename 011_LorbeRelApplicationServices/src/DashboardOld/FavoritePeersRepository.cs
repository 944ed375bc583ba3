/*
 * Saves the user's chosen favorite meshnet devices in the app settings and reads them back as
 * identifiers. StoreFavorites replaces the stored list, GetFavoritePeersIdentifiers returns what
 * was last saved, and both write a debug log.
 */
using Microsoft.Extensions.Logging;
using System.Linq;
using LorbeRel.Core.Interfaces.DashboardOld;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.DashboardOld;

public class FavoritePeersRepository : IFavoritePeersRepository
{
    private readonly ILogger<FavoritePeersRepository> _logger;
    private readonly IAppSettingsManager _appSettings;

    public FavoritePeersRepository(IAppSettingsManager appSettings, ILogger<FavoritePeersRepository> logger)
    {
        _appSettings = appSettings;
        _logger = logger;
    }

    public void StoreFavorites(
        LorbeRel.Core.Models.Meshnet.MeshnetDevice[] favorites)
    {
        // The log shows each device's MagicDns name, but only Identifier is saved, so the getter
        // returns identifiers and never DNS names.
        _logger.LogDebug("Storing selected favorite devices {devices}", favorites.Select(l => l.MagicDns).Join(", "));

        // The assignment replaces the whole stored list and does not merge with it, so an empty
        // array clears all favorites.
        _appSettings.Save(s => s.FavoriteMeshnetPeers = favorites.Select(l => l.Identifier).ToArray());
    }

    public string[] GetFavoritePeersIdentifiers()
    {
        // ToArray always builds a new array, so a caller that edits the returned array does not
        // change the saved settings.
        var favorites = _appSettings.Get().FavoriteMeshnetPeers.ToArray();

        _logger.LogDebug("Returning favorite peers ids -  {favorites}", favorites.Join(", "));

        return favorites;
    }
}
