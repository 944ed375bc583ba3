/*
 * Shows either all trackers or only the allowed ones.
 */
namespace LorbeRel.Application.Core.ViewModels.ThreatProtection.ReferrerDetails;

public enum TrackersTypes
{
    All,
    Allowed
}
