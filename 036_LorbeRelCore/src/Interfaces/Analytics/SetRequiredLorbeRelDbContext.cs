/*
 * Message record carrying the required base analytics context to be set.
 */
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Core.Interfaces.Analytics;

public readonly record struct SetRequiredLorbeRelDbContext(LorbeRelDbAnalyticsContext Context);
