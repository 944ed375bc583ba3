/*
 * User-journey marker class without fields; the type names the resume click.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.VPN;

    public sealed class DashboardsResumeClicked : IUserJourneyEvent;
