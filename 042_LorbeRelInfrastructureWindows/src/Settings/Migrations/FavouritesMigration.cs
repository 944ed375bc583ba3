/*
 * Turns stored favourite server IDs into recent-server entries and a text export of their names,
 * then clears the favourites. An IKEv2 protocol setting is first switched to Auto and saved.
 * Favourites that already appear in the recents are dropped without an export. Otherwise the
 * missing ones are put in front of the recents, up to the recent limit. All favourite names are
 * written to a file, the user is shown where it went, and the changed settings are saved last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.FileInteraction;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Windows.Settings.Migrations
{
    public class FavouritesMigration : IFavouritesMigration
    {
        private const string ExportName = "LorbeRel_favorite_servers.txt";
        private readonly IAppSettingsManager _settings;
        private readonly IMessageBoxService _messageBoxService;

        public FavouritesMigration(IAppSettingsManager settings, IMessageBoxService messageBoxService)
        {
            _settings = settings;
            _messageBoxService = messageBoxService;
        }

        public async Task Migrate(IServers servers)
        {
            var settingsDto = _settings.Get();
            // This save happens right away and does not depend on the favourites outcome.
            if (settingsDto.VpnProtocol == VpnProtocol.IKEv2)
            {
                settingsDto.VpnProtocol = VpnProtocol.Auto;
                _settings.Save(settingsDto);
            }

            var savedRecents = settingsDto.RecentServers.ToList();
            var serverList = (await servers.Servers()).ToList();
            // With no favourites or no servers, the method returns and the favourites are kept
            // unchanged.
            if (!settingsDto.FavoriteServerIds.Any() || !serverList.Any())
            {
                return;
            }

            var favoritesIdNotInRecent = settingsDto.FavoriteServerIds
                .Where(l => savedRecents.All(s => s.Id != l))
                .ToList();

            // When every favourite ID already matches a recent entry, there is nothing to add, so
            // the favourites are cleared without an export.
            if (settingsDto.FavoriteServerIds.Any() && !favoritesIdNotInRecent.Any())
            {
                settingsDto.FavoriteServerIds = new List<int>();
                _settings.Save(settingsDto);
                _messageBoxService.ShowOkayConfirmation(Translations.FavouritesMigratedNotExportedText);
                return;
            }

            var currentDir = AppDomain.CurrentDomain.RelativeSearchPath ?? AppDomain.CurrentDomain.BaseDirectory;

            // Join keeps the order of the IDs and drops any ID that has no matching server.
            List<IServer> GetFavouritesFromIds(IEnumerable<int> ids, List<IServer> serverList)
            {
                return ids
                    .Join(serverList, id => id, s => s.Describe().Id, (_, s) => s)
                    .ToList();
            }

            var favouritesNotInRecentServers = GetFavouritesFromIds(favoritesIdNotInRecent, serverList);
            var favoriteServers = GetFavouritesFromIds(settingsDto.FavoriteServerIds, serverList);

            // Take limits how many are added to the free recent slots; for example, with a limit
            // of 10, 7 recents and 5 candidates, the first 3 are taken and then reversed. A count
            // of zero or less adds none. The existing recents are appended after the new ones.
            var newRecentsFromFavourites = favouritesNotInRecentServers
                .Select(server => server.Describe())
                .Select(s => new Core.Models.RecentsServers.StoredRecent(s.Name, s.Id))
                .ToList()
                .Take(_settings.MaximumRecentConnections - savedRecents.Count)
                .Reverse()
                .ToList();

            newRecentsFromFavourites.AddRange(settingsDto.RecentServers);

            settingsDto.RecentServers = newRecentsFromFavourites;
            settingsDto.FavoriteServerIds = new List<int>();

            var path = Path.Combine(currentDir, ExportName);

            // The export lists every favourite, including those already in the recents.
            var saveResults = FileExporter.TrySave(favoriteServers.Select(l => l.Describe().Name).Join(Environment.NewLine), path);
            if (!saveResults)
            {
                // When the write next to the app fails, the Personal (Documents) folder is tried
                // instead.
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ExportName);
                saveResults = FileExporter.TrySave(favoriteServers.Select(l => l.Describe().Name).Join(Environment.NewLine), path);
            }

            // This changes only the path shown in the message, not the file. Hair spaces around
            // each backslash give break points, and non-breaking spaces stop breaks inside folder
            // names.
            path = path.Replace("\\", "\u200A\\\u200A").Replace(" ", "\u00A0");
            _messageBoxService.ShowOkayConfirmation(saveResults
                ? string.Format(Translations.FavouritesMigratedText, Environment.NewLine, path)
                : Translations.FavouritesMigratedNotExportedText, isCopyable: true);

            // The cleared favourites and the new recents are saved only here, after the message
            // has been shown.
            _settings.Save(settingsDto);
        }
    }
}
