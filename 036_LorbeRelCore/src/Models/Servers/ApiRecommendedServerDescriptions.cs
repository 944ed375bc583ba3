/*
 * Holds one recommendation result as server descriptions, with its recommendation id and a server
 * picker error code.
 */
using System;
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

namespace LorbeRel.Core.Models.Servers;

public class ApiRecommendedServerDescriptions
{
    public required Guid RecommendationId { get; init; }

    public required ServerDescription[] ServerDescriptionList { get; set; } = Array.Empty<ServerDescription>();

    /// <summary>
    /// Stays Unknown unless a caller assigns another code.
    /// </summary>
    public ServerPickerExceptionCode ServerPickerExceptionCode { get; set; } = ServerPickerExceptionCode.Unknown;
}
