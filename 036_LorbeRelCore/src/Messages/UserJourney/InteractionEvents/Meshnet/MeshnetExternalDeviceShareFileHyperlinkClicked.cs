using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet;

/// <summary>
/// User-journey marker with no payload; handlers react to its type.
/// </summary>
public sealed class MeshnetExternalDeviceShareFileHyperlinkClicked : IUserJourneyEvent
{}
