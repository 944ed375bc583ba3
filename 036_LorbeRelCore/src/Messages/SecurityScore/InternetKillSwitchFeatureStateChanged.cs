using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore;

/// <summary>
/// The internet kill switch was turned on or off; readers fetch the new state.
/// </summary>
public sealed record InternetKillSwitchFeatureStateChanged : IUiEvent;
