/*
 * Message record carrying the current ISP analytics context to be set.
 */
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Core.Interfaces.Analytics;

public readonly record struct SetCurrentIspContext(CurrentIspAnalyticsContext Context);
