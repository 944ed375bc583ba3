/*
 * Checks whether the service answers by creating an in-process channel to the
 * "lorberel-service/ServicePing" endpoint and calling Ping on its proxy, reporting the outcome as
 * a boolean.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Infrastructure.Windows.Common;
using LorbeRel.ServiceProxy.ServiceChannelStatus;

namespace LorbeRel.Infrastructure.Windows.ActionSourcing
{
    public class ServicePingClient : ManagerClientBase<IEnumerable<string>, IServicePingProxy>, IServicePingProxy
    {
        private readonly InprocChannelFactory _channelFactory;

        public ServicePingClient(InprocChannelFactory channelFactory, ICrashReporting crashReporter)
            : base(crashReporter)
        {
            _channelFactory = channelFactory;
        }

        public async Task<bool> Ping()
        {
            try
            {
                return await _channelFactory.Create<IServicePingProxy>("lorberel-service/ServicePing").Proxy.Ping();
            }
            catch
            {
                return false;
            }
        }
    }
}
