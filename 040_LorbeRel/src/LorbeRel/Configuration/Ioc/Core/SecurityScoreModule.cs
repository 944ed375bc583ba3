using LorbeRel.Application.Services.SecurityScore;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Shared.Extensions.Autofac;
using Autofac;
using SecurityScoreInAppNotifications = LorbeRel.Application.Core.Services.SecurityScore.SecurityScoreInAppNotifications;

namespace LorbeRel.Configuration.Ioc.Core
{
    internal class SecurityScoreModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // All core services pass autoActivate: false; the wizard alone also passes
            // singleInstance: false.
            builder.Singletons()
                .Add<SecurityScoreCalculation, ISecurityScore>(autoActivate: false)
                .Add<SecurityScoreWizard, ISecurityScoreWizard>(singleInstance: false, autoActivate: false)
                .Add<SecurityScoreInAppNotifications>(autoActivate: false)
                .Add<ConnectToVPNSecurityFeature>(autoActivate: false)
                .Add<MFASecurityFeature>(autoActivate: false)
                .Add<InternetKillSwitchSecurityFeature>(autoActivate: false)
                .Add<DarkWebMonitorSecurityFeature>(autoActivate: false)
                .Add<WebProtectionSecurityFeature>(autoActivate: false)
                .Add<FileProtectionSecurityFeature>(autoActivate: false);
            // The navigator is registered separately under Transients(), not with the singleton
            // group above.
            builder.Transients()
                .Add<SecurityScoreDashboardNavigator>(autoActivate: false);
        }
    }
}
