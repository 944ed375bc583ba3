/*
 * Reads, applies and restores proxy settings for the current Windows user by calling the
 * UserProxyManager endpoint over an in-process WCF channel. Each method creates its own channel
 * and sends the caller's security identifier with the request. It runs the call through the
 * inherited SafeExecute, passing a value along: a new ProxySettings for reads, false for the
 * others.
 */
using System.Security.Principal;
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.Windows.Common;
using LorbeRel.ServiceProxy.UserProxySettings;

namespace LorbeRel.Infrastructure.Windows.UserProxySettings
{
    [System.ServiceModel.CallbackBehavior(
        ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Single,
        UseSynchronizationContext = false)]
    public class UserProxySettingsProxyClient :
        ManagerClientBase<IUserProxySettingsProxy>,
        IUserProxySettingsProxyClient
    {
        private readonly InprocChannelFactory _channelFactory;

        private const string Endpoint = "lorberel-service/UserProxyManager";

        public UserProxySettingsProxyClient(InprocChannelFactory channelFactory, ICrashReporting crashReporter)
            : base(crashReporter)
        {
            _channelFactory = channelFactory;
        }

        public async Task<ProxySettings> GetProxySettings()
        {
            var channel = _channelFactory.Create<IUserProxySettingsProxy>(Endpoint);
            // The security identifier is read inside the lambda, so it comes from the identity of
            // whichever thread runs the call.
            return await SafeExecute(() => channel.Proxy.GetProxySettings(GetCurrentUserSecurityId()), channel, new ProxySettings());
        }

        /// <summary>
        /// Restores previously stored proxy settings
        /// </summary>
        public async Task<bool> RestoreProxySettings()
        {
            var channel = _channelFactory.Create<IUserProxySettingsProxy>(Endpoint);
            return await SafeExecute(() => channel.Proxy.RestoreProxySettings(GetCurrentUserSecurityId()), channel, false);
        }

        /// <summary>
        /// Differs from ApplyProxySettings only in the service operation it calls; the arguments,
        /// channel handling and value passed to SafeExecute are the same.
        /// </summary>
        public async Task<bool> ApplyAndStorePreviousProxySettings(string proxyServer, bool proxyEnabled)
        {
            var channel = _channelFactory.Create<IUserProxySettingsProxy>(Endpoint);

            return await SafeExecute(() => channel.Proxy.ApplyAndStorePreviousProxySettings(GetCurrentUserSecurityId(), proxyServer, proxyEnabled), channel, false);
        }

        public async Task<bool> ApplyProxySettings(string proxyServer, bool proxyEnabled)
        {
            var channel = _channelFactory.Create<IUserProxySettingsProxy>(Endpoint);
            return await SafeExecute(() => channel.Proxy.ApplyProxySettings(GetCurrentUserSecurityId(), proxyServer, proxyEnabled), channel, false);
        }

        private static string GetCurrentUserSecurityId()
        {
            // WindowsIdentity.GetCurrent gives the thread's impersonation identity if there is
            // one, otherwise the process identity. User is its SID, and the ?. makes a missing SID
            // reach the service as null rather than throwing here.
            return WindowsIdentity.GetCurrent().User?.ToString();
        }
    }
}
