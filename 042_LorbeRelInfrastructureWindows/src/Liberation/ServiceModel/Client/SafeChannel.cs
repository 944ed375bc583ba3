using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Liberation.ServiceModel.Client
{
    /// <summary>
    /// One proxy channel and its factory. Closing never throws: a faulted or failing channel is aborted.
    /// </summary>
    public class SafeChannel<TProxy> where TProxy : class
    {
        private readonly ChannelFactory<TProxy> _factory;

        public SafeChannel(ChannelFactory<TProxy> factory)
        {
            _factory = factory;
            Proxy = factory.CreateChannel();
        }

        public TProxy Proxy { get; }

        /// <summary>
        /// Runs the call; an exception isRecoverable accepts is answered by retry's result, any other is rethrown.
        /// </summary>
        public async Task<T> SafeExecute<T>(Func<TProxy, Task<T>> call, Func<Exception, bool> isRecoverable,
            Func<Task<T>> retry)
        {
            try
            {
                return await call(Proxy);
            }
            catch (Exception e) when (isRecoverable(e))
            {
                return await retry();
            }
        }

        public async Task CloseAsync()
        {
            await CloseAsync((ICommunicationObject)Proxy);
            await CloseAsync(_factory);
        }

        private static async Task CloseAsync(ICommunicationObject communicationObject)
        {
            if (communicationObject.State == CommunicationState.Faulted)
            {
                communicationObject.Abort();
                return;
            }

            try
            {
                await Task.Factory.FromAsync(communicationObject.BeginClose, communicationObject.EndClose, null);
            }
            catch (Exception)
            {
                communicationObject.Abort();
            }
        }
    }
}
