namespace LorbeRel.Core.Messages.AutoConnect;

using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

/// <summary>Current Wi-Fi untrusted status change button is clicked.</summary>
public sealed class CurrentWifiUntrustedClicked : IBaseEvent
{
}
