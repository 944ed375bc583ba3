/*
 * Registers crash reporting for the service through the Singletons helper: memory info, the
 * mandatory-info reporter, the HTTP error target, recent interactions, error handler settings, the
 * Bugsnag limiter, counter and client, the hub's collectors and lookups, and CrashReportingHub as
 * ICrashReporting. Crash resolution and exception message sanitizing go through the Transients
 * helper instead.
 */
using Melranex.Communication.Pipes.PubSub;
using ThreatProtectionService.Platform;
using Autofac;
using Liberation.OS.Hardware;
using BrareVan.LorbeRel.Infrastructure.Http.Audit;
using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;
using LorbeRel.Infrastructure.SelfHealing;
using LorbeRel.Service.Logging;
using LorbeRel.Service.Settings.ErrorHandler;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Service.Application.Modules;

internal class CrashReportingModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        // Each singleton is shared by every consumer in the container, so any state one of them
        // keeps is common to all crash reports.
        builder.Singletons()
            .Add<MemoryInfoRetriever, IMemoryInfoRetriever>()
            .Add<ServiceCrashReporter, IMandatoryAdditionalInfoProvider>()
            .Add<ServiceCrashReportingTarget, IHttpErrorReportingTarget>()
            .Add<ServiceRecentInteractionsProvider, IRecentInteractionsProvider>(lazy: true)
            .Add<ServiceErrorHandlerSettings, IErrorHandlerSettings>()
            .Add<BugsnagCrashReportingLimiter, ICrashReportingLimiter>()
            .Add<BugsnagCrashCounter, ICrashCounter>()
            .Add<BugsnagCrashReporting, ICrashReportingClient>(lazy: true)
            // the hub's collector of additional info and feature lookup, as the app's crash reporting module registers them
            .Add<AdditionalInfoCollector, IAdditionalInfoCollector>()
            .Add<ConnectionContextProvider, IConnectionContextProvider>()
            .Add<UnconnectedQuerySource, IQuerySource>()
            .Add<BrareVan.ErrorDrain.FeatureLookup, BrareVan.ErrorDrain.Types.IExceptionFeature>()
            .Add<CrashReportingHub, ICrashReporting>();

        // These are transient, so each resolve builds a fresh resolver and sanitizer and no state
        // carries over between crashes.
        builder.Transients()
            .Add<CrashResolver, ICrashResolver>()
            .Add<ExceptionMessageSanitizer, IExceptionMessageSanitizer>();
    }
}
