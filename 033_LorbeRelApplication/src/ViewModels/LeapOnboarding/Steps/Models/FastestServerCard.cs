/*
 * Connection-choice card for the fastest-server option, carrying only a command, an automation id
 * and its accessibility key.
 */
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps.Models;

public sealed class FastestServerCard : ConnectionChoiceCardBase
{
    public FastestServerCard(IAsyncRelayCommand? onClickCommand, string automationId)
        : base(onClickCommand, automationId)
    {
    }

    public override TranslationKeys AccessibilityNameKey => TranslationKeys.LeapConnectionChoiceAccessibilityFastest;
}
