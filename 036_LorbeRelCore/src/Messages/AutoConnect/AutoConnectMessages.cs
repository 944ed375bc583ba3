/*
 * Two payload-free Event types for a trusted or untrusted current Wi-Fi.
 */
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Messages.AutoConnect;

public sealed class CurrentWifiTrusted : Event
{
}

public sealed class CurrentWifiUntrusted : Event
{
}
