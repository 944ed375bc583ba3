/*
 * Message record carrying the threat protection analytics context to be set.
 */
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Core.Interfaces.Analytics;

public readonly record struct SetThreatProtectionAnalyticsDbContext(ThreatProtectionAnalyticsContext Context);
