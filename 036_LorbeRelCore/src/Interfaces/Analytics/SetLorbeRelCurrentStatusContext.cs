/*
 * Message record carrying the current-state analytics context to be set.
 */
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Core.Interfaces.Analytics;

public readonly record struct SetLorbeRelCurrentStatusContext(LorbeRelDbCurrentStateAnalyticsContext Context);
