/*
 * User journey event with no data, for a dashboard Meshnet turn-on click.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.Meshnet;

public sealed class DashboardsMeshnetTurnOnClicked : IUserJourneyEvent;
