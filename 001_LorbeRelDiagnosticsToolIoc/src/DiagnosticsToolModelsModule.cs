/*
 * Registers the view models and views of the diagnostics tool's user interface with Autofac. Load
 * first adds the main view models through the Singletons() helper. RegisterDiagnosticsUIModule
 * then adds the warning and report-sent popup view models, and RegisterViews adds the views. Every
 * type is registered as its own concrete class, with no interface mapping.
 */
using Autofac;
using LorbeRel.DiagnosticsTool.UI;
using LorbeRel.DiagnosticsTool.ViewModels;
using LorbeRel.DiagnosticsTool.Views;
using static LorbeRel.Shared.Extensions.Autofac.AutoFacExtension;

namespace LorbeRel.DiagnosticsTool.Ioc;

public class DiagnosticsToolModelsModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        builder.Singletons()
            .Add<DiagnosticsViewModel>()
            .Add<AppResetViewModel>()
            .Add<AppDumpViewModel>()
            .Add<ServiceDumpViewModel>()
            .Add<NetworkFlushViewModel>()
            .Add<LogViewModel>()
            .Add<ShellViewModel>()
            .Add<DnsToggleViewModel>()
            .Add<DisableAuditPolicyViewModel>()
            .Add<EnableAuditPolicyViewModel>();

        RegisterDiagnosticsUIModule(builder);
        RegisterViews(builder);
    }

    private void RegisterDiagnosticsUIModule(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<DiagnosticsWarningViewModel>()
            .Add<ReportSentPopupViewModel>();
    }

    private void RegisterViews(ContainerBuilder builder)
    {
        // A plain RegisterType gets Autofac's default lifetime, which creates a new instance on
        // each resolve.
        builder.RegisterType<DiagnosticsWarningView>();
        builder.RegisterType<ReportSentPopupView>();

        builder.Singletons()
            .Add<DiagnosticsView>()
            .Add<AppResetView>()
            .Add<AppDumpView>()
            .Add<ServiceDumpView>()
            .Add<NetworkFlushView>()
            .Add<EnableAuditPolicyView>()
            .Add<DisableAuditPolicyView>()
            .Add<LogView>()
            .Add<ShellView>()
            .Add<ReportSentPopupView>()
            .Add<DnsToggleView>();
    }
}
