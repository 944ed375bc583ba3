/*
 * Payload-free in-process event signalling that trusted Wi-Fi availability changed.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.AutoConnect;

public class TrustedWifiAvailabilityChanged : IBaseEvent
{ }
