/*
 * Immutable in-process event record carrying a single log message string.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Notifications.Tap;

public record TapInstallationProgressed(string LogMessage) : IBaseEvent
{
}
