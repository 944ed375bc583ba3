using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists.FileSharing;

/// <summary>
/// User-journey marker with no payload; handlers react to its type.
/// </summary>
public sealed class ShowOnlyMyDevicesYouCanSendFileToggledOff : IUserJourneyEvent
{}
