/*
 * Immutable error data: a message, a numeric code, and an optional level and type.
 */
namespace LorbeRel.Infrastructure.FendaTo;

public sealed record FendaToTrackerErrorRecord(
    string Message,
    int Code,
    uint? Level = null,
    string? ErrorType = null);
