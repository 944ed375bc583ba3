/*
 * Describes a settings tab that can be initialized, activated and deactivated with cancellation,
 * checked for faults, ordered by weight and reported to analytics. Marked obsolete.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.ViewModels.Settings
{
    [Obsolete("Should be removed with full new UI integration")]
    public interface ITabScreen
    {
        Task OnTabInitializingAsync();
        /// <summary>
        /// Settable, so the tab's ordering can change after creation.
        /// </summary>
        int Weight { get; set; }
        bool IsFaulty { get; set; }
        bool Available { get; set; }
        string AnalyticsCategory { get; }
        string AnalyticsAction { get; }
        string TabName { get; }

        Task CheckIfFaulty();

        Task ActivateAsync(CancellationToken cancellationToken = default);
        Task DeactivateAsync(CancellationToken cancellationToken = default);
    }
}
