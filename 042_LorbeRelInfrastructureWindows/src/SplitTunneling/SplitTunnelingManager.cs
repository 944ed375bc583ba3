/*
 * Keeps the split tunneling settings (an enabled flag, a mode and an app list) in the app settings
 * store and pushes them to the service. Each setter saves its field and then calls
 * ApplySettingsToService. That method prunes apps whose files are gone, reads the three values
 * back from the store, and sends them through the client, mapped together with the executable
 * path. Getters read the store synchronously, and status comes straight from the client.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Liberation.Configuration;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.SplitTunneling;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.SplitTunneling;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Infrastructure.Windows.Settings.WCFService;

namespace LorbeRel.Infrastructure.Windows.SplitTunneling
{
    public class SplitTunnelingManager : ISplitTunnelingManager
    {
        private readonly SplitTunnelingClient _client;
        private readonly SettingsProxyContractsMapper _mapper;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IFileIO _fileIO;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();


        public SplitTunnelingManager(IAppSettingsManager appSettingsManager, SplitTunnelingClient client, SettingsProxyContractsMapper mapper, IFileIO fileIO)
        {
            _appSettingsManager = appSettingsManager;
            _client = client;
            _mapper = mapper;
            _fileIO = fileIO;
        }

        public Task<bool> IsSplitTunnelingEnabled() => Task.FromResult(_appSettingsManager.Get().IsSplitTunnelingEnabled);

        public async Task SetSplitTunnelingEnabled(bool enabled)
        {
            _log.Info($"Setting SplitTunneling enabled: {enabled}");

            _appSettingsManager.Save(s => s.IsSplitTunnelingEnabled = enabled);
            await ApplySettingsToService();
        }

        public Task<SplitTunnelingMode> GetSplitTunnelingMode() => Task.FromResult(_appSettingsManager.Get().SplitTunnelingMode);

        public async Task SetSplitTunnelingMode(SplitTunnelingMode mode)
        {
            _log.Info($"Setting SplitTunneling mode: {mode}");

            _appSettingsManager.Save(s => s.SplitTunnelingMode = mode);
            await ApplySettingsToService();
        }

        public async Task SetApps(AppInfo[] apps)
        {
            // string.Join relies on AppInfo's ToString for the logged names.
            _log.Info($"Setting SplitTunneling apps: {string.Join(", ", apps)}");

            // Apps missing on disk are dropped before saving, and ApplySettingsToService then
            // checks the stored list again.
            _appSettingsManager.Save(s => s.SplitTunnelingApps = _fileIO.FilterOutNonexistingApps(apps));

            await ApplySettingsToService();
        }

        public Task<AppInfo[]> GetApps() => Task.FromResult(_appSettingsManager.Get().SplitTunnelingApps.ToArray());

        public async Task ApplySettingsToService()
        {
            // Pruning comes first so the apps read back below, and sent to the service, exclude
            // files deleted since they were saved.
            await RemoveNonexistentSplitTunnelingApps();
            await _client.SetSplitTunnelingSettings(
                _mapper.MapSplitTunnelingSettings(
                    await GetSplitTunnelingMode(),
                    await IsSplitTunnelingEnabled(),
                    await GetApps(),
                    SandboxAssembliesCache.ExecutablePath));
        }

        public Task<SplitTunnelingStatus> GetSplitTunnelingStatus() => _client.GetSplitTunnelingStatus();

        public async Task RemoveApp(AppInfo app)
        {
            // Matching uses AppInfo equality; if nothing matches, the list is unchanged but
            // settings are still pushed to the service.
            _appSettingsManager.Save(s => s.SplitTunnelingApps.Remove(app));
            await ApplySettingsToService();
        }

        public Task<AppInfo[]> RemoveNonexistentSplitTunnelingApps()
        {
            AppInfo[] removed = [];
            _appSettingsManager.Save(s =>
            {
                var existing = _fileIO.FilterOutNonexistingApps(s.SplitTunnelingApps);
                // Example: stored A, B, C with B's file gone gives existing A, C and removed B;
                // removed is returned while the store keeps A, C.
                removed = s.SplitTunnelingApps.Except(existing).ToArray();
                s.SplitTunnelingApps = existing;
            });
            return Task.FromResult(removed);
        }
    }
}
