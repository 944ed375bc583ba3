/*
 * User journey event with no data, for files dropped on the dashboard Meshnet area.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.Meshnet;

public sealed class DashboardsMeshnetSendFilesDropped : IUserJourneyEvent;
