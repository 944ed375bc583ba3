/*
 * Wires the help desk: HelpDeskManager and HelpDeskClient as singletons, one LorbeRelDiagnostics
 * configured with the log, temp, diagnostics and data folders it reads, and one IHelpDesk backed
 * by ZendeskApi. The ZendeskApi gets an HttpClient built from the container. Its certificate
 * validator, connection-changing handler and default service header therefore come from other
 * registrations, and these must be resolvable when IHelpDesk is first resolved.
 */
using System;
using System.IO;
using Autofac;
using Liberation.Diagnostics.Diagnostics;
using LorbeRel.Core.Common;
using Liberation.HelpDesk;
using Liberation.HelpDesk.Zendesk;
using BrareVan.LorbeRel.Http.Resiliency;
using LorbeRel.Core.Interfaces.Certificates;
using LorbeRel.Infrastructure.Windows.HttpHandlers;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Extensions;
using LorbeRel.Service.HelpDesk;
using LorbeRel.Service.Logging;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Service.Application.Modules;

internal class HelpDeskModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<HelpDeskManager>()
            .Add<HelpDeskClient, IHelpDeskClient>();

        // The diagnostics archive a report carries when it asks for diagnostics, over the folders
        // the diagnostics tool reads (the archive in Diagnostics in the service's folder).
        builder.RegisterType<LorbeRelDiagnostics>()
            .WithParameter("appLogsFolder", ApplicationPaths.LocalAppDataLogs)
            .WithParameter("serviceLogsFolder", ServiceLogsPaths.ApplicationDataPath)
            .WithParameter("userTempFolder", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp"))
            .WithParameter("systemTempFolder", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Temp"))
            .WithParameter("diagnosticsFolder", Path.Combine(AppContext.BaseDirectory, "Diagnostics\\"))
            .WithParameter("lorbeRelLocalDataFolder", ApplicationPaths.LocalAppData)
            .WithParameter("updaterLogsFolder", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"PelmeVik\logs"))
            .SingleInstance();

        // Autofac's c is only valid during this call, so IComponentContext is resolved to give the
        // HTTP client builder a context it can use beyond it.
        builder.Register(c =>
        {
            var context = c.Resolve<IComponentContext>();
            // Requests go to the fixed HelpDeskUrl through a custom DNS handler. SingleInstance
            // below means every IHelpDesk consumer shares this one client and its handlers.
            return new ZendeskApi(
                BrareVan.LorbeRel.Http.HttpClientBuilder.Create(context)
                    .WithCertificateValidator(context.Resolve<ICertificateValidator>())
                    .WithFixedBaseAddress(ConstResources.HelpDeskUrl)
                    .WithCustomDnsResolver(new DnsResolvingHandler())
                    .WithConnectionChangingHandler(context.Resolve<IConnectionChangingCallbackHandler>())
                    .WithDefaultServiceHeader(context)
                    .Build());
        }).As<IHelpDesk>()
        .SingleInstance();
    }
}
