/*
 * Data-free IUserJourneyEvent marker whose type alone identifies the interaction it reports.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet.LinkedDevices;

public sealed class LinkedDeviceLearnMoreHyperlinkClicked : IUserJourneyEvent
{
}
