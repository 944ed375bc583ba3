/*
 * Onboarding feature with a checked state, a weight and an async Save, raising change
 * notifications.
 */
namespace LorbeRel.Core.Interfaces.OldOnboarding;

public interface IOldOnboardingFeature : System.ComponentModel.INotifyPropertyChanged
{
    bool IsChecked { get; }

    int Weight { get; }

    Task Save();
}
