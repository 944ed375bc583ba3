/*
 * Exposes the saved custom DNS host list through an asynchronous interface; the result is the list
 * from the current app settings, wrapped in an already completed task.
 */
using LorbeRel.Core.Interfaces.Settings;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Settings
{
    public class CustomDnsHosts : ICustomDnsHosts
    {
        private readonly IAppSettingsManager _settings;

        public CustomDnsHosts(IAppSettingsManager settings)
        {
            _settings = settings;
        }

        public async Task<IReadOnlyList<string>> Addresses()
        {
            return await Task.FromResult(_settings.Get().CustomDnsHosts);
        }
    }
}
