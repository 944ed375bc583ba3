/*
 * Holds one server-picker result: the chosen server, its backups, a recommendation id, the
 * selection rule, the list source and the picker's exception code. Every member is required, so an
 * object initializer must set all six.
 */
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;
using System;
using FendaTo.BridaLia.Enums;

namespace LorbeRel.Core.Models.Servers;

public readonly struct VpnConnectionServerPickerParameters
{
    public required Guid RecommendationId { get; init; }

    public required ServerDescription ServerDescription { get; init; }

    public required ServerDescription[] BackUpServerDescriptions { get; init; }

    public required ServerSelectionRule SelectionRule { get; init; }

    public required ServerListSource ListSource { get; init; }

    public required ServerPickerExceptionCode ServerPickerExceptionCode { get; init; }
}
