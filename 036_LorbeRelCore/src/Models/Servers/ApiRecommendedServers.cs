/*
 * Holds one recommendation result as full server records, tagged with a recommendation id and a
 * picker error code.
 */
using System;
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

namespace LorbeRel.Core.Models.Servers;

public class ApiRecommendedServers
{
    public required Server[] ServerList { get; init; }

    public required Guid RecommendationId { get; init; }

    /// <summary>
    /// Defaults to Unknown when the initializer does not set it.
    /// </summary>
    public ServerPickerExceptionCode ServerPickerExceptionCode { get; init; } = ServerPickerExceptionCode.Unknown;
}
