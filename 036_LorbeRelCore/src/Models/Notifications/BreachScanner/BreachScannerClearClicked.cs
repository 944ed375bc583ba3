/*
 * Marker IEvent with no data, for a breach scanner clear click.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.BreachScanner;

public sealed class BreachScannerClearClicked : IEvent
{
}
