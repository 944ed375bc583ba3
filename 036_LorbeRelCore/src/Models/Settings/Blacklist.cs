/*
 * Describes event and context blacklists as records whose arrays and strings default to empty
 * rather than null. Record equality compares the arrays by reference, so two blacklists with equal
 * contents held in separate arrays are not equal.
 */
using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

public record Blacklist
{
    public EventsBlacklist[] EventsBlacklist { get; set; } = Array.Empty<EventsBlacklist>();

    public ContextBlacklist[] ContextBlacklist { get; set; } = Array.Empty<ContextBlacklist>();
}

public record EventsBlacklist
{
    public string[] Trackers { get; set; } = Array.Empty<string>();

    public string Event { get; set; } = string.Empty;

    public string[] Args { get; set; } = Array.Empty<string>();
}

public record ContextBlacklist
{
    public string[] Trackers { get; set; } = Array.Empty<string>();

    public string Event { get; set; } = string.Empty;

    public string Path { get; set; } = string.Empty;
}
