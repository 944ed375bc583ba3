/*
 * Message record carrying the kill switch analytics context to be set.
 */
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Core.Interfaces.Analytics;

public readonly record struct SetKillSwitchLorbeRelDbContext(LorbeRelDbKillSwitchAnalyticsContext Context);
