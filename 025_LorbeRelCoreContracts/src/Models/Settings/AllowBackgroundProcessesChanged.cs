/*
 * Immutable record struct with value equality carrying one Enabled flag for a settings change.
 */
namespace LorbeRel.Core.Contracts.Models.Settings;

public readonly record struct AllowBackgroundProcessesChanged(bool Enabled);
