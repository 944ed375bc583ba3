/*
 * Connection-choice card for picking a specific location. Once a sub-heading is set, the card
 * counts as expanded and announces the chosen location in its accessibility name.
 */
using System;
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps.Models;

public sealed class SpecificLocationCard : ConnectionChoiceCardBase
{
    private string? _specificLocationSubHeading;

    public SpecificLocationCard(IAsyncRelayCommand? onClickCommand, string automationId)
        : base(onClickCommand, automationId)
    {
    }

    public string? SpecificLocationSubHeading
    {
        get => _specificLocationSubHeading;
        set
        {
            // The comparison is ordinal, so only an exact text change takes effect.
            if (string.Equals(_specificLocationSubHeading, value, StringComparison.Ordinal))
            {
                return;
            }

            _specificLocationSubHeading = value;
            // IsExpanded and AccessibilityName are computed from the sub-heading, so bindings must
            // hear that they changed too.
            NotifyOfPropertyChange(nameof(IsExpanded));
            NotifyOfPropertyChange(nameof(AccessibilityName));
            NotifyOfPropertyChange(nameof(SpecificLocationSubHeading));
        }
    }

    /// <summary>
    /// Only null means collapsed; an empty string still counts as expanded.
    /// </summary>
    public bool IsExpanded => SpecificLocationSubHeading != null;

    public override TranslationKeys AccessibilityNameKey => TranslationKeys.LeapConnectionChoiceAccessibilityLocation;

    /// <summary>
    /// While expanded, the sub-heading is formatted into the selected-location template; otherwise
    /// the base card's accessibility name is used.
    /// </summary>
    public override string AccessibilityName => IsExpanded
        ? TranslationKeys.LeapConnectionChoiceAccessibilityLocationSelected.GetEnumFormattedValue(SpecificLocationSubHeading ?? string.Empty)
        : base.AccessibilityName;
}
