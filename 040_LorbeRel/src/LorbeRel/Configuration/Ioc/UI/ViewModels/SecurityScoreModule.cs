/*
 * Registers the security score view models with Autofac: the dashboard, header, wizard conductor
 * and score view models, plus the feature row and wizard page view models. Row view models are
 * registered against ISecurityFeatureViewModel and wizard pages against IWizardPageViewModel, so
 * consumers can obtain them through those interfaces instead of concrete types.
 */
using Autofac;
using LorbeRel.Application.ViewModels.SecurityScore;
using LorbeRel.Application.ViewModels.SecurityScore.Features;
using LorbeRel.Application.ViewModels.SecurityScore.Overview;
using LorbeRel.Application.ViewModels.SecurityScore.Wizard;
using LorbeRel.Shared.Extensions.Autofac;
using ISecurityFeatureViewModel = LorbeRel.Application.Core.ViewModels.SecurityScore.ISecurityFeatureViewModel;
using IWizardPageViewModel = LorbeRel.Application.Core.ViewModels.SecurityScore.IWizardPageViewModel;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels
{
    internal class SecurityScoreModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Only SecurityScoreViewModel overrides the defaults here, passing autoActivate: false
            // and singleInstance: false. Every other entry relies on whatever the Singletons()
            // helper applies by default.
            builder.Singletons()
                .Add<SecurityScoreDashboardViewModel>()
                .Add<SecurityScoreHeaderViewModel>()
                .Add<SecurityScoreWizardConductorViewModel>()
                .Add<SecurityScoreViewModel>(autoActivate: false, singleInstance: false)
                .Add<VpnConnectionViewModel, ISecurityFeatureViewModel>()
                .Add<MFAFeatureViewModel, ISecurityFeatureViewModel>()
                .Add<WebProtectionScoreViewModel, ISecurityFeatureViewModel>()
                .Add<FileProtectionScoreViewModel, ISecurityFeatureViewModel>()
                .Add<VpnConnectionWizardViewModel, IWizardPageViewModel>()
                .Add<WebProtectionWizardViewModel, IWizardPageViewModel>()
                .Add<FileProtectionWizardViewModel, IWizardPageViewModel>()
                .Add<MFAWizardViewModel, IWizardPageViewModel>()
                .Add<KillSwitchWizardViewModel, IWizardPageViewModel>()
                .Add<InternetKillSwitchViewModel, ISecurityFeatureViewModel>()
                .Add<DarkWebMonitorViewModel, ISecurityFeatureViewModel>()
                .Add<DarkWebMonitorWizardViewModel, IWizardPageViewModel>();
        }
    }
}
