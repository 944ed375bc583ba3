/*
 * Presents the split tunneling settings tab. It bundles the selected-apps and split tunneling view
 * models with the app version view model, and supplies the title, icon, order and automation id
 * the settings overview lists it by.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using Caliburn.Micro;
using LorbeRel.Application.Localization.Extensions;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Settings.SplitTunneling;

public sealed class SplitTunnelingSettingsViewModel : Screen, ISettingsTab
{
    public SplitTunnelingSettingsViewModel(
        AppVersionViewModel appVersion,
        SelectedAppsViewModel selectedAppsViewModel,
        SplitTunnelingViewModel splitTunnelingViewModel
    )
    {
        AppVersion = appVersion;
        SelectedAppsViewModel = selectedAppsViewModel;
        SplitTunnelingViewModel = splitTunnelingViewModel;

        // Ties both children's lifecycle to this tab, so they activate, deactivate and close with
        // it.
        SelectedAppsViewModel.ConductWith(this);
        SplitTunnelingViewModel.ConductWith(this);
    }

    public string UserJourneyEvent => "SplitTunnelingSettingsSelected";
    public TranslationKeys Title => TranslationKeys.SplitTunnelling;
    public IconTypes Icon => IconTypes.SplitTunneling;
    /// <summary>
    /// Sorts after the kill switch tab, whose order is 40.
    /// </summary>
    public int Order => 50;

    public string AutomationId => "SplitTunnelingSettings";

    public SelectedAppsViewModel SelectedAppsViewModel { get; }
    public SplitTunnelingViewModel SplitTunnelingViewModel { get; }
    public AppVersionViewModel AppVersion { get; }

    public override string ToString()
    {
        return $"{Title.GetEnumValue()}.";
    }
}
