using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Promos;

/// <summary>
/// Asks the side panel to pick its promo again.
/// </summary>
public sealed record PromoRefreshMessage : IUiEvent;
