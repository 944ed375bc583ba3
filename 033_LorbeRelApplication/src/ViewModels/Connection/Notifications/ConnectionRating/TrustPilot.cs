namespace LorbeRel.Application.ViewModels.Connection.Notifications.ConnectionRating;

/// <summary>
/// Pipe query for the review link; it carries no data, the answer is the link.
/// </summary>
public record struct TrustPilot;
