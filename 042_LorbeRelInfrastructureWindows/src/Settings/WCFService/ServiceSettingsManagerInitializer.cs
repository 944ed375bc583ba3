/*
 * After startup, applies the stored settings through the service settings manager. Any exception
 * from that call goes to crash reporting and is not rethrown.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Infrastructure.Windows.Settings.WCFService
{
    public class ServiceSettingsManagerInitializer : IAfterStartup
    {
        private readonly IServiceSettingsManager _serviceSettingsManager;
        private readonly ICrashReporting _crashReporting;

        public ServiceSettingsManagerInitializer(IServiceSettingsManager serviceSettingsManager, ICrashReporting crashReporting)
        {
            _serviceSettingsManager = serviceSettingsManager;
            _crashReporting = crashReporting;
        }

        public async Task OnAfterStartup()
        {
            try
            {
                // A failure here is reported, and OnAfterStartup still completes without error.
                await _serviceSettingsManager.ApplyStoredSettings();
            }
            catch (Exception e)
            {
                _crashReporting.SendException(e);
            }
        }
    }
}
