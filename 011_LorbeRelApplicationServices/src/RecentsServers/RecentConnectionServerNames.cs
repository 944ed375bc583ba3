/*
 * Holds the primary and secondary server names of a recent connection.
 */
namespace LorbeRel.Application.Services.RecentsServers;

public record RecentConnectionServerNames(string PrimaryServerName, string SecondaryServerName);
