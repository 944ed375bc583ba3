/*
 * Filter choice for trackers: show all, or only allowed.
 */
namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.ReferrerDetails;

public enum TrackersTypes
{
    All = 0,
    Allowed = 1
}
