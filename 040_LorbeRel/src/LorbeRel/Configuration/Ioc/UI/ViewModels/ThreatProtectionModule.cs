/*
 * Registers the threat-protection screens' view models with Autofac, split across two lifetime
 * chains. The privacy view model is the only one added under Transients(), and every other screen,
 * card, dialog and start-screen view model is added under Singletons(). Which chain a type sits on
 * decides whether it keeps its state between resolutions, so moving a view model between the
 * chains changes how it behaves across navigation.
 */
using Autofac;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Application.ViewModels.ThreatProtection.Cards;
using LorbeRel.Application.ViewModels.ThreatProtection.Dialogs;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.Files;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.VulnerabilityDetection;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.Web;
using LorbeRel.Application.ViewModels.ThreatProtection.Pages;
using LorbeRel.Application.ViewModels.ThreatProtection.StartScreen;
using LorbeRel.Application.ViewModels.ThreatProtection;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Application.ViewModels.Dialog;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels;

/// <summary>
/// Internal Autofac module whose Load only adds registrations and resolves nothing.
/// </summary>
internal class ThreatProtectionModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // This is the only type on the Transients() chain; moving it below would give it that
        // chain's lifetime instead.
        builder
            .Transients()
            .Add<ThreatProtectionPrivacyViewModel>(registerType: true, registerInterface: true);

        // Most entries pass registerType: true and registerInterface: true. The exceptions are
        // ThreatProtectionContainerViewModel, the only one that also names an explicit service
        // type, IMainScreenTab; NotSubscribedTpStandaloneUserViewModel and
        // VulnerabilityLearnMoreViewModel, which pass registerType: false; and
        // ThreatProtectionReportAProblemViewModel, which passes no flags and so takes Add's
        // defaults.
        builder
            .Singletons()
            .Add<ThreatProtectionContainerViewModel, IMainScreenTab>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionStartScreenViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionWebScreenViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionWebScreenDisabledViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionWebScreenEnabledViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionWebAllowedReferrersViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionWebBlockedReferrersViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionWebScreenSettingsViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionWebScreenDisabledSettingsViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionFilesScreenViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionFilesScreenDisabledViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionFilesScreenEnabledViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionFilesScreenSettingsViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionFilesScreenDisabledSettingsViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionVulnerabilityScreenViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionVulnerabilityScreenDisabledViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionVulnerabilityScreenEnabledViewModel>(registerType: true, registerInterface: true)
            .Add<ThreatProtectionCardsViewModel>(registerType: true, registerInterface: true)
            .Add<WebProtectionCardViewModel>(registerType: true, registerInterface: true)
            .Add<FileProtectionCardViewModel>(registerType: true, registerInterface: true)
            .Add<VulnerabilityDetectionCardViewModel>(registerType: true, registerInterface: true)
            .Add<NotSubscribedTpStandaloneUserViewModel>(registerType: false, registerInterface: true)
            .Add<VulnerabilityLearnMoreViewModel>(registerType: false, registerInterface: true)
            .Add<ThreatProtectionReportAProblemViewModel>()
            .Add<ThreatProtectionDeprecatedScreenViewModel>(registerType: true, registerInterface: true);
    }
}
