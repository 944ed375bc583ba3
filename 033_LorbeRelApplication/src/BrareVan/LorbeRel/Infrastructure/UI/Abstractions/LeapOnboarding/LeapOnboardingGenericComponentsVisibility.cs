using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

/// <summary>
/// Which of the shared onboarding controls a step shows.
/// </summary>
[Flags]
public enum LeapOnboardingGenericComponentsVisibility
{
    None = 0,
    Stepper = 1,
    StepProgressBar = 2,
    StepsProgressBar = StepProgressBar,
    SkipButton = 4,
    NextButton = 8,
    ContinueButton = 16,
    TitleOnly = 32,
    TitleAndButton = 64,
    All = Stepper | StepProgressBar | SkipButton | NextButton | ContinueButton | TitleOnly | TitleAndButton,
}
