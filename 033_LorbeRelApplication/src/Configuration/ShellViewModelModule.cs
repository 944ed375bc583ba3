/*
 * An Autofac module that registers the shell's zones, layout manager, startup processor and its
 * command, dialog, update and dispatch services. Most go through the Singletons builder, two
 * notifiers go through Transients, and ModuleLogFlusher is registered directly. Load ends by
 * building the startup handler chain and registering the built object as an instance.
 */
#nullable disable
using Autofac;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Dispatchers;
using BrareVan.LorbeRel.Shell.Startup;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Handlers;
using LorbeRel.Application.Lifetime;
using LorbeRel.Application.Services.Updates.Handlers.Notifications;
using LorbeRel.Application.UIServices.Certificates;
using LorbeRel.Application.UIServices.LeapOnboarding;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Application.UIServices.Navigation.Disposal;
using LorbeRel.Application.UIServices.Navigation.Resolver;
using LorbeRel.Application.UIServices.Navigation.ViewModel;
using LorbeRel.Application.UIServices.Shell;
using LorbeRel.Application.UIServices.Shell.Startup;
using LorbeRel.Application.UIServices.Shell.Startup.Handlers;
using LorbeRel.Application.UIServices.Shell.Startup.Internal;
using LorbeRel.Application.UIServices.Shell.Startup.Internal.Extensions;
using LorbeRel.Application.ViewModels.Connection.TitleBar;
using LorbeRel.Application.ViewModels.Dashboard;
using LorbeRel.Application.ViewModels.Deprecation;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Application.ViewModels.Shell.ModularZones;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Dashboard;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Dialog;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Dialog.Common;
using LorbeRel.Application.ViewModels.Shell.ModularZones.LeapOnboarding;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Main;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Onboarding;
using LorbeRel.Application.ViewModels.Shell.ModularZones.OldOnboarding;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Tray;
using LorbeRel.Shared.Extensions.Autofac;
using OnboardingScreenHandler = LorbeRel.Application.UIServices.LeapOnboarding.OnboardingScreenHandler;

namespace LorbeRel.Application.Configuration;

public class ShellViewModelModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // The boolean arguments to Add are passed positionally; their meaning lives in the
        // Singletons extension, so keep each flag in its position when adding entries.
        // ShellViewModel is registered by 040's UIModule and NavigationService by
        // NavigationServicesModule (one instance for INavigationService and INavigator).
        builder.Singletons()
            .Add<MainZone, IZone>(null, true, false, false)
            .Add<TrayZone, IZone>(null, true, false, false)
            .Add<OldOnboardingZone, IZone>(null, true, false, false)
            .Add<OnboardingZone, IZone>(null, true, false, false)
            .Add<LeapOnboardingZone, IZone>(null, true, false, false)
            .Add<DashboardZone>(null, true, false, false)
            .Add<OldDashboardZone>(null, true, false, false)
            .Add<LayoutManager, ILayoutManager>(null, true, false, false)
            .Add<StartupViewProcessor>(null, true, false, false)
            .Add<HandlerProvider, IHandlerProvider>(null, false, false, false)
            .Add<CommandFactory, ICommandFactory>(null, false, false, false)
            .Add<DialogProvider, IDialogProvider>(null, false, false, false)
            .Add<CommonDialogProvider, ICommonDialogProvider>(null, false, false, false)
            .Add<ShellUpdateService, IShellUpdateService>(null, true, false, false)
            .Add<ShellEventFacade, IShellEventFacade>(null, false, false, false)
            .Add<ShellDispatcher, IDispatcher>(null, false, false, false)
            .Add<HandlerCompletionWaiter>(null, true, false, false)
            .Add<TitleBarContentAdapter>(null, false, true, false)
            .Add<TitleBarConnectionStateViewModel, ITitleBarContentProvider>(null, false, false, false)
            .Add<UntrustedCertificateWarningService>(null, true, true, false)
            .Add<IntroductionPopupHandler, IIntroductionPopupHandler>(null, true, true, false);

        // scopes over the app's container and its modules' providers (the feature
        // disclaimers are looked up through it).
        builder.Singletons()
            .Add<AppServiceProvider, IAppServiceProvider>(null, false, false, false);

        // This is registered without the Singletons or Transients helpers and with no lifetime
        // call, so Autofac's default of a new instance per dependency applies. It is exposed under
        // each interface it implements but not under its own type.
        builder.RegisterType<ModuleLogFlusher>().AsImplementedInterfaces();

        builder.Transients()
            .Add<FeatureAvailabilityNotifier>(null, true, false, false)
            .Add<StartupModuleNotifier>(null, true, false, false);

        // Autofac builds objects only when they are resolved, so where a registration sits in Load
        // matters only for services registered twice. In that case the later registration wins.
        RegisterHandlers(builder);
    }

    private static void RegisterHandlers(ContainerBuilder builder)
    {
        // The chain lists LoadingScreenHandler first and DeprecationChecker last.
        // AuthorizationHandler and CurrentUserHandler each pair LoginScreenHandler through OnError
        // and are marked OnStartupOnly. LoginScreenHandler is also added through ThenAfterLogout.
        // OnboardingVisibilityHandler pairs OnboardingScreenHandler through WhenFalse.
        // OnboardingScreenHandler here is the alias from the using list, bound to the
        // LeapOnboarding type.
        var startupViewHandlers = new StartupViewHandlerBuilder()
            .Then<LoadingScreenHandler>()
            .Then(Handler.Of<AuthorizationHandler>().OnError<LoginScreenHandler>().OnStartupOnly())
            .Then(Handler.Of<CurrentUserHandler>().OnError<LoginScreenHandler>().OnStartupOnly())
            .ThenAfterLogout<LoginScreenHandler>()
            .Then<KillSwitchReEnableHandler>()
            .Then(Handler.Of<OnboardingVisibilityHandler>().WhenFalse<OnboardingScreenHandler>().OnStartupOnly())
            .Then<DefaultTabSelector>()
            .Then<MainScreenHandler>()
            .Then<DeprecationChecker>()
            .Build(builder);

        // Build receives the ContainerBuilder before its result is registered here.
        // RegisterInstance makes the container hand out that same built object on every
        // resolution.
        builder.RegisterInstance(startupViewHandlers);
    }
}
