/*
 * Registers the API-facing infrastructure. A feedback eligibility client goes in a transient
 * chain, and the encryption session, file downloader, HTTP request processor and two API clients
 * go in a singleton chain.
 */
using Autofac;
using Autofac.Core;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.Http;
using LorbeRel.FeatureConfig;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Infrastructure.Extensions;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Core.Interfaces.NotificationCenter;

namespace LorbeRel.Configuration.Ioc.Infrastructure;

internal class ApiModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // This is the only registration in this module made through Transients rather than
        // Singletons.
        builder.Transients()
            .Add<FeedbackEligibilityApiClient, IFeedbackEligibilityApiClient>();

        builder.Singletons()
            .Add<RandomEncryptionSession, IRandomEncryptionSession>()
            .Add<FileDownloader>()
            .Add<HttpRequestProcessor, IHttpRequestProcessor>()
            .Add<NotificationCenterApiClient, INotificationCenterApiClient>()
            .Add<BareLorbeRelApiClient, IBareLorbeRelApiClient>();
    }
}
