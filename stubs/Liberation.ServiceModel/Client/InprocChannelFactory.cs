// Stand-in for Liberation.ServiceModel's channel factory: a channel's proxy calls the object an
// InprocHostFactory host serves under the same endpoint name, over ServiceWire's named pipes.
using ServiceWire.NamedPipes;
using Liberation.ServiceModel.Server;

namespace Liberation.ServiceModel.Client
{
    /// <summary>
    /// Opens channels to the service model hosts on this machine, by endpoint name
    /// ("lorberel-service/SettingsManager"). ServiceWire carries calls one way only, so a callback
    /// instance is not called back.
    /// </summary>
    public class InprocChannelFactory
    {
        public SafeChannel<TProxy> Create<TProxy>(string endpoint, object? callback = null) where TProxy : class
        {
            return new SafeChannel<TProxy>(new NpEndPoint(InprocHostFactory.PipeName(endpoint)));
        }
    }
}
