/*
 * Registers the security score services with Autofac: the score calculation, the wizard, in-app
 * notifications, the per-feature security checks and the dashboard navigator. All registrations go
 * through the project's Singletons() and Transients() helpers, and every one here passes
 * autoActivate: false. The feature classes are exposed through the interfaces they implement, so
 * consumers can ask for those interfaces instead of naming concrete types.
 */
using LorbeRel.Application.Services.SecurityScore;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Shared.Extensions.Autofac;
using Autofac;
using SecurityScoreInAppNotifications = LorbeRel.Application.Core.Services.SecurityScore.SecurityScoreInAppNotifications;
using AutoConnectSecurityFeature = LorbeRel.Application.Core.Services.SecurityScore.AutoConnectSecurityFeature;
using ThreatProtectionSecurityFeature = LorbeRel.Application.Core.Services.SecurityScore.ThreatProtectionSecurityFeature;

namespace LorbeRel.Configuration.Ioc.Core
{
    internal class SecurityScoreModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // SecurityScoreWizard is the only entry in this chain that passes singleInstance:
            // false.
            builder.Singletons()
                .Add<SecurityScoreCalculation, ISecurityScore>(autoActivate: false)
                .Add<SecurityScoreWizard, ISecurityScoreWizard>(singleInstance: false, autoActivate: false)
                .Add<SecurityScoreInAppNotifications>(autoActivate: false)
                .Add<ConnectToVPNSecurityFeature>(asImplementedInterfaces: true, autoActivate: false)
                .Add<MFASecurityFeature>(asImplementedInterfaces: true, autoActivate: false)
                .Add<InternetKillSwitchSecurityFeature>(asImplementedInterfaces: true, autoActivate: false)
                .Add<DarkWebMonitorSecurityFeature>(asImplementedInterfaces: true, autoActivate: false)
                .Add<WebProtectionSecurityFeature>(asImplementedInterfaces: true, autoActivate: false)
                .Add<FileProtectionSecurityFeature>(asImplementedInterfaces: true, autoActivate: false)
                .Add<AutoConnectSecurityFeature>(asImplementedInterfaces: true, autoActivate: false)
                // The Threat Protection row's and wizard page's feature only: the web and file
                // protection features above count Threat Protection in the score.
                .Add<ThreatProtectionSecurityFeature, IThreatProtectionSecurityFeature>(autoActivate: false);
            // The dashboard navigator is registered through the Transients() helper rather than
            // the singleton chain above.
            builder.Transients()
                .Add<SecurityScoreDashboardNavigator>(autoActivate: false);
        }
    }
}
