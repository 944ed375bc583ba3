/*
 * Message record carrying the meshnet analytics context to be set.
 */
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Core.Interfaces.Analytics;

public readonly record struct SetMeshnetLorbeRelDbContext(LorbeRelDbMeshnetAnalyticsContext Context);
