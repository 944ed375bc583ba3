/*
 * Connection-choice card for a dedicated server. It keeps the chosen server and builds a "city,
 * server" subtitle that also fills its accessibility name.
 */
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps.Models;

public sealed class DedicatedServerCard : ConnectionChoiceCardBase
{
    public DedicatedServerCard(
        IAsyncRelayCommand? onClickCommand,
        string automationId,
        DedicatedServer dedicatedServer,
        string? cityDisplayName = null,
        string? serverDisplayName = null)
        : base(onClickCommand, automationId, null, false)
    {
        ChosenServer = dedicatedServer;
        // Explicit names override the server's own. For example, city "Oslo" and server "A1" give
        // "Oslo, A1". Only Location is null-checked, and a null Location gives ", A1".
        Subtitle = $"{cityDisplayName ?? dedicatedServer.Location?.Country.City.Name}, {serverDisplayName ?? dedicatedServer.Name}";
    }

    public DedicatedServer ChosenServer { get; }
    public string Subtitle { get; }

    public override TranslationKeys AccessibilityNameKey => TranslationKeys.LeapConnectionChoiceAccessibilityDedicated;

    public override string AccessibilityName => TranslationKeys.LeapConnectionChoiceAccessibilityDedicated.GetEnumFormattedValue(Subtitle);
}
