using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Settings.Connection;

/// <summary>
/// User-journey marker with no payload; handlers react to its type.
/// </summary>
public sealed class ConnectionBehaviourOnExitStaySelected : IUserJourneyEvent
{}
