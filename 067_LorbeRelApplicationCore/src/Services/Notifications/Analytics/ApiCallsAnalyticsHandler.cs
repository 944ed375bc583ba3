/*
 * Forwards seven kinds of API-request bus events to the analytics service, one call per event
 * type. Each handler passes the event's host name, DNS resolution time, request duration and
 * request parameters unchanged. Every handler goes through the base class gate, so nothing is
 * recorded unless the API-calls toggle reports enabled when the event arrives. The toggle is
 * queried again for each event rather than cached.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications.ApiRequestEvents;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics
{
    public class ApiCallsAnalyticsHandler : BaseAnalyticsHandler,
        IHandleMessage<RequestServersMessagingBusEvent>,
        IHandleMessage<RequestServersRecommendationsMessagingBusEvent>,
        IHandleMessage<RequestServiceCredentialsMessagingBusEvent>,
        IHandleMessage<RequestTokenCreationMessagingBusEvent>,
        IHandleMessage<RequestTokenRenewMessagingBusEvent>,
        IHandleMessage<RequestUserServicesMessagingBusEvent>,
        IHandleMessage<RequestCurrentUserMessagingBusEvent>
    {
        /// <summary>
        /// Analytics sink used by all seven handlers; it is set once in the constructor.
        /// </summary>
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

        public ApiCallsAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics,
            IFendatoEventToggleConfig fendatoEventToggleConfig)
            : base(async c => await fendatoEventToggleConfig.ApiCallsEventsEnabled())
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
        }

        public async Task Handle(RequestCurrentUserMessagingBusEvent @event)
        {
            // The lambda binds to the base Handle(Action) overload, because none of the public
            // event overloads accepts a lambda. The base runs the lambda only after the toggle
            // check passes, using the default token since none is supplied here.
            await Handle(() => _bridaLiaAnalytics.RequestCurrentUser(@event.ApiHostName, @event.DnsResolutionTime,
                @event.RequestDuration, @event.ApiRequestParameters));
        }

        public async Task Handle(RequestServersMessagingBusEvent @event)
        {
            await Handle(() => _bridaLiaAnalytics.RequestServers(@event.ApiHostName, @event.DnsResolutionTime,
                @event.RequestDuration, @event.ApiRequestParameters));
        }

        public async Task Handle(RequestServersRecommendationsMessagingBusEvent @event)
        {
            await Handle(() => _bridaLiaAnalytics.RequestServersRecommendations(@event.ApiHostName,
                @event.DnsResolutionTime, @event.RequestDuration, @event.ApiRequestParameters));
        }

        public async Task Handle(RequestServiceCredentialsMessagingBusEvent @event)
        {
            await Handle(() => _bridaLiaAnalytics.RequestServiceCredentials(@event.ApiHostName,
                @event.DnsResolutionTime,
                @event.RequestDuration, @event.ApiRequestParameters));
        }

        public async Task Handle(RequestTokenCreationMessagingBusEvent @event)
        {
            await Handle(() => _bridaLiaAnalytics.RequestTokenCreation(@event.ApiHostName, @event.DnsResolutionTime,
                @event.RequestDuration, @event.ApiRequestParameters));
        }

        public async Task Handle(RequestTokenRenewMessagingBusEvent @event)
        {
            await Handle(() => _bridaLiaAnalytics.RequestTokenRenew(@event.ApiHostName, @event.DnsResolutionTime,
                @event.RequestDuration, @event.ApiRequestParameters));
        }

        public async Task Handle(RequestUserServicesMessagingBusEvent @event)
        {
            await Handle(() => _bridaLiaAnalytics.RequestUserServices(@event.ApiHostName, @event.DnsResolutionTime,
                @event.RequestDuration, @event.ApiRequestParameters));
        }
    }
}
