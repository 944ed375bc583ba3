using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Liberation.ServiceModel.Client
{
    /// <summary>
    /// Opens channels to the service model hosts on this machine, by endpoint name
    /// ("lorberel-service/SettingsManager"). A callback instance makes the channel duplex.
    /// The named-pipe binding is not served for this .NET, so the local TCP binding carries the calls.
    /// </summary>
    public class InprocChannelFactory
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        public SafeChannel<TProxy> Create<TProxy>(string endpoint, object callback = null) where TProxy : class
        {
            var address = new EndpointAddress(new Uri("net.tcp://localhost/" + endpoint));
            var factory = callback == null
                ? new ChannelFactory<TProxy>(CreateBinding(), address)
                : new DuplexChannelFactory<TProxy>(new InstanceContext(callback), CreateBinding(), address);
            return new SafeChannel<TProxy>(factory);
        }

        private static Binding CreateBinding()
        {
            return new NetTcpBinding(SecurityMode.Transport)
            {
                OpenTimeout = Timeout,
                SendTimeout = Timeout,
                ReceiveTimeout = TimeSpan.MaxValue,
                MaxReceivedMessageSize = int.MaxValue
            };
        }
    }
}
