using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;

/// <summary>
/// The service's view of the current connection attempt: which retry it is, the protocols it
/// rotates through and the server recommendation it came from.
/// </summary>
public sealed class ConnectionContextResponse
{
    public Guid Id { get; init; }

    public bool IsFirstConnectionAfterSuccess { get; init; }

    public Guid RecommendationCorrelationId { get; init; }

    public int RetryCycle { get; init; }

    public VpnProtocol[] RetrySequence { get; init; } = [];

    /// <summary>
    /// The measured steps of this attempt; a step not in here was not measured.
    /// </summary>
    public Dictionary<ConnectionStep, ConnectionStepTiming> TimeToConnectSteps { get; init; } = new();
}
