/*
 * Turns errors thrown by WCF service operations into reply faults and reports the unexpected ones.
 * As a service behavior, ApplyDispatchBehavior registers this one instance as an error handler on
 * each channel dispatcher of the host. WCF then calls ProvideFault to build the message returned
 * to the client, and HandleError to decide what gets logged and sent to crash reporting. The
 * logger and crash reporter are therefore shared by every dispatcher the instance is added to.
 */
#nullable enable
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Liberation.Configuration;
using Liberation.Vpn.VPN;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Infrastructure;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.Common;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Infrastructure.HttpHandlers;
using LorbeRel.Infrastructure.Windows.HttpHandlers;
using LorbeRel.Infrastructure.Windows.Resiliency;
using LorbeRel.Logging;
using LorbeRel.Service.Settings.ErrorHandler;

using Constants = LorbeRel.Service.Application.Common.Constants;

namespace LorbeRel.Service.Application
{
    public sealed class ServiceErrorHandlerAttribute : Attribute, IErrorHandler, IServiceBehavior
    {
        private readonly ICrashReporting _crashReporting;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public ServiceErrorHandlerAttribute()
        {
            // The crash reporter sends over this client, which validates certificates, resolves
            // DNS through the API resolver and stamps the service user agent.
            var httpClient = HttpClientFactory.Create(
                "https://analytics-api.example",
                new CertificatesValidationHandler(),
                new DnsResolvingHandler(Lorberel.Infrastructure.Windows.Dns.ApiDnsResolverBuilder.Build()),
                new UserAgentHandler(Constants.UserAgent));

            _crashReporting = new BugsnagCrashReporting(
                "YOUR_BUGSNAG_API_KEY",
                ServiceErrorHandlerSettingsCache.Instance,
                httpClient,
                null,
                null,
                SandboxAssembliesCache.EntryAssembly!);
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            // Only the exception message reaches the client; the exception type and stack trace
            // are not put into the fault.
            var messageFault = new FaultException(error.Message).CreateMessageFault();
            fault = Message.CreateMessage(version, messageFault, "Error");
        }

        public bool HandleError(Exception exception)
        {
            // Expected failures of these four types are dropped silently: neither logged nor
            // reported.
            if (exception is CommunicationException
                || exception is TimeoutException
                || exception is VpnConfigValidationException
                || exception is ObjectDisposedException)
            {
                // Returning true in both branches tells WCF every error counts as handled.
                return true;
            }

            _log.Error("Service handled error", exception);
            SendException(exception);

            return true;
        }

        /// <summary>
        /// Required by IServiceBehavior; no validation or binding parameters are needed.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(
            ServiceDescription serviceDescription,
            ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints,
            BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (var channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                // ChannelDispatchers yields ChannelDispatcherBase, and only ChannelDispatcher
                // exposes ErrorHandlers, so other dispatcher kinds are skipped.
                if (channelDispatcherBase is ChannelDispatcher channelDispatcher)
                {
                    channelDispatcher.ErrorHandlers.Add(this);
                }
            }
        }

        private void SendException(Exception exception)
        {
            // Reports are flagged handled: false even though HandleError returns true to WCF.
            _crashReporting.SendException(exception, handled: false, raveMode: true);
        }
    }
}
