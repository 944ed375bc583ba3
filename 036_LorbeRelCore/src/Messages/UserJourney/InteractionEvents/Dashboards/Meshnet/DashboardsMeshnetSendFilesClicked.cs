/*
 * User journey event with no data, for a dashboard Meshnet send-files click.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.Meshnet;

public sealed class DashboardsMeshnetSendFilesClicked : IUserJourneyEvent;
