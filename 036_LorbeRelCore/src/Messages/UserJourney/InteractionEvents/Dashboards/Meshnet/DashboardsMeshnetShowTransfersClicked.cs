/*
 * User journey event with no data, for a dashboard Meshnet show-transfers click.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.Meshnet;

public sealed class DashboardsMeshnetShowTransfersClicked : IUserJourneyEvent;
