/*
 * Connection-choice card for a dedicated-IP server. It exposes a country display name and uses
 * that name in its accessibility text.
 */
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps.Models;

public sealed class DedicatedIpServerCard : ConnectionChoiceCardBase
{
    public DedicatedIpServerCard(
        IAsyncRelayCommand? onClickCommand,
        string automationId,
        Server server,
        string? countryDisplayName = null)
        : base(onClickCommand, automationId, server, false)
        => CountryDisplayName = countryDisplayName ?? server?.CountryName ?? string.Empty;

    public string? CountryDisplayName { get; }

    public override TranslationKeys AccessibilityNameKey => TranslationKeys.LeapConnectionChoiceAccessibilityServer;

    /// <summary>
    /// The country display name is formatted into the translated accessibility template.
    /// </summary>
    public override string AccessibilityName => TranslationKeys.LeapConnectionChoiceAccessibilityServer.GetEnumFormattedValue(CountryDisplayName);
}
