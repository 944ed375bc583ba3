/*
 * User journey event with no data, for a dashboard Meshnet start-new-transfer click.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.Meshnet;

public sealed class DashboardsMeshnetStartNewTransferClicked : IUserJourneyEvent;
