/*
 * Base event with no payload, so subscribers react to the type alone.
 */
namespace LorbeRel.Core.Messages.AutoConnect;

using BrareVan.Communication.InProcess;

public class CurrentWifiPropertiesChanged : IBaseEvent
{
}
