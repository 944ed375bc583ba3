/*
 * Lets an onboarding step update its accessibility label and move to the next step after a delay.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

public interface IOnboardingNavigator
{
    Task UpdateAccessibilityLabelAndNavigateToNext(TimeSpan delay, CancellationToken cancellationToken = default);
}
