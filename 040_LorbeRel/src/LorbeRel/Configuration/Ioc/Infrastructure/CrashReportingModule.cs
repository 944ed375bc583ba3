/*
 * Registers crash reporting. An open-generic interaction tracker is registered for event handlers,
 * followed by memory info, additional-info collection, a Bugsnag reporter built from a resource
 * key, a limiter, a counter, and exception filtering and sanitizing. The hub and in-process
 * reporter are exposed as ICrashReporting and ICrashReporter.
 */
using Autofac;
using Autofac.Core;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.ErrorDrain;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.InProcess;
using Liberation.Configuration;
using Liberation.OS.Hardware;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;
using LorbeRel.Infrastructure.CrashReporting.FendaToCrashReporting;
using LorbeRel.Infrastructure.Extensions;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.Infrastructure;

internal class CrashReportingModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // This is an open-generic registration: for each closed IEventHandler<T> requested,
        // Autofac builds RecentInteractionsTracker<T>, sharing one instance per T. For example,
        // IEventHandler<A> and IEventHandler<B> get two different trackers.
        builder.RegisterGeneric(typeof(RecentInteractionsTracker<>))
            .As(typeof(IEventHandler<>))
            .SingleInstance();

        // The Bugsnag reporter is the only entry created by a factory lambda, because its
        // constructor takes a value from ConstResources rather than services the container
        // supplies.
        builder.Singletons()
            .Add<RecentInteractionsProvider, IRecentInteractionsProvider>(null, true)
            .Add<MemoryInfoRetriever, IMemoryInfoRetriever>()
            .Add<CrashReporterAdditionalInfoProvider, IMandatoryAdditionalInfoProvider>()
            .AddContext<IBareBugsnagReporter>(c => new BareBugsnagReporter(ConstResources.BugsnagApiKey))
            .Add<AdditionalInfoCollector, IAdditionalInfoCollector>()
            .Add<BugsnagCrashReporting, ICrashReportingClient>(null, true)
            .Add<BugsnagCrashReportingLimiter, ICrashReportingLimiter>()
            .Add<BugsnagCrashCounter, ICrashCounter>()
            .Add<FendaToExceptionReportFilter>()
            .Add<FendaToCrashReportingV2>()
            .Add<ExceptionMessageSanitizer, IExceptionMessageSanitizer>()
            .Add<FeatureLookup, IExceptionFeature>()
            .Add<CrashReportingHub, ICrashReporting>()
            .Add<InProcessCrashReporter, ICrashReporter>()
            .Add<RecentInteractionsTrackerV2>()
            .Add<ConnectionContextProvider, IConnectionContextProvider>();
    }
}
