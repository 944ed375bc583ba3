using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;

/// <summary>
/// When a connection step started and ended.
/// </summary>
public sealed record ConnectionStepTiming(DateTime Start, DateTime End);
