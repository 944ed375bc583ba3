using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Promos;

/// <summary>
/// Asks the side panel to close the promo it shows.
/// </summary>
public sealed record PromoCloseMessage : IUiEvent;
