/*
 * Base class that runs service calls over one cached in-process channel that registers itself for
 * callbacks. Invoke takes an async lock, creates the channel on first use, and hands the call to
 * SafeChannel.SafeExecute with a predicate for communication-type exceptions and a retry delegate.
 * The retry path closes and rebuilds the channel, but only while the service controller reports
 * Running. A Polly policy repeats that attempt while no channel comes back.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.ServiceProxy;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Concurrency;
using Polly;
using Polly.Retry;

namespace LorbeRel.Infrastructure.Windows.Common
{
    public class CustomManagerClientBase<TProxy> where TProxy : class, IChannelRegister
    {
        private readonly InprocChannelFactory _channelFactory;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// Held for the whole of each Invoke, so calls through one instance run one at a time and
        /// two callers never create the cached channel twice.
        /// </summary>
        private readonly AsyncLock _createChannelMutex = new AsyncLock();
        private SafeChannel<TProxy> _channel;
        private string _endpoint;
        private readonly IServiceController _serviceController;
        private AsyncRetryPolicy<SafeChannel<TProxy>> _retryService;

        public CustomManagerClientBase(InprocChannelFactory channelFactory, string endpoint, IServiceController serviceController)
        {
            _channelFactory = channelFactory;
            _endpoint = endpoint;
            _serviceController = serviceController;
            // Retries while the produced channel is null, 5 retries spaced one second apart, so up
            // to 6 attempts and about 5 seconds of waiting before null is accepted.
            _retryService = Policy
            .HandleResult<SafeChannel<TProxy>>(x => x == null)
            .WaitAndRetryAsync(
                5,
                retryAttempt => TimeSpan.FromSeconds(1)
            );
        }

        protected async Task<T> Invoke<T>(Func<TProxy, Task<T>> serviceCall)
        {
            using (await _createChannelMutex.LockAsync())
            {
                var channel = await CreateOrGetChannel();
                if (channel == null) // server is down
                {
                    // Callers receive default(T), such as null or false, when the callback could
                    // not be registered; _channel stays null, so the next Invoke tries again.
                    return default;
                }
                return await SafeExecute(serviceCall, channel);
            }
        }

        private async Task<SafeChannel<TProxy>> CreateOrGetChannel()
        {
            return _channel ?? (_channel = await CreateChannel());
        }

        private async Task<SafeChannel<TProxy>> CreateChannel()
        {
            // The factory gets this instance along with the endpoint; RegisterCallback must
            // succeed before the channel is cached, and a failed channel is closed and dropped.
            var channel = _channelFactory.Create<TProxy>(_endpoint, this);
            try
            {                
                await channel.Proxy.RegisterCallback();
            }
            catch (Exception e)
            {
                _log.Error("Failed to register service callback. " +
                            "Message: " + e.Message);

                if (channel != null)
                {
                    await channel.CloseAsync();
                }

                channel = null;
            }
            return channel;
        }

        private async Task<SafeChannel<TProxy>> RecreateChannel()
        {
            try
            {
                if (_channel != null)
                {
                    await _channel.CloseAsync();
                }
                // Cleared before CreateChannel, so a failed creation leaves no closed channel
                // behind for CreateOrGetChannel to reuse.
                _channel = null;
                _channel = await CreateChannel();
                return _channel;
            }
            catch (Exception e)
            {
                _log.Error("Failed to recreate service channel. " +
                           "Message: " + e.Message);
            }

            return null;
        }

        private bool HandleCommunicationException(Exception ex)
        {
            // Only these four types are logged and return true; every other exception returns
            // false without logging.
            if (ex is CommunicationException || ex is TimeoutException
                || ex is NullReferenceException || ex is ObjectDisposedException)
            {
                _log.Error("Failed to call service. Retrying");
                return true;
            }

            return false;
        }

        private async Task<T> SafeExecute<T>(Func<TProxy, Task<T>> serviceCall,
            SafeChannel<TProxy> channel)
        {
            async Task<T> RetryServiceCall()
            {
                return await RetryServiceCallWithChannelRecreate(serviceCall, channel);
            }

            return await channel.SafeExecute(serviceCall, HandleCommunicationException, RetryServiceCall);
        }

        private async Task<T> RetryServiceCallWithChannelRecreate<T>(Func<TProxy, Task<T>> serviceCall, SafeChannel<TProxy> channel)
        {
            try
            {
                _log.Error("Calling service failed. Retrying.");
                var recreatedChannel = await _retryService.ExecuteAsync(RetryServiceChannel);
                // If every attempt produced null, serviceCall receives a null proxy; any exception
                // it throws is logged and rethrown to the caller.
                return await serviceCall(recreatedChannel != null ? recreatedChannel.Proxy : default);
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to recreate service channel.", e);
                throw;
            }
        }

        private async Task<SafeChannel<TProxy>> RetryServiceChannel()
        {
            try
            {
                // A stopped or unknown status yields null without touching the channel, which
                // makes the policy wait one second and ask again.
                if (_serviceController.GetServiceStatus() == ServiceStatus.Running)
                {
                    return await RecreateChannel();
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
