/*
 * Payloadless in-process event signalling that WiFi capability access has changed.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Infrastructure.AppCapabilities;

public record WiFiCapabilitiesAccessChanged : IBaseEvent
{
}
