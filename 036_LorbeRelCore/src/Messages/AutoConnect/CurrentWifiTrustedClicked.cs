namespace LorbeRel.Core.Messages.AutoConnect;

using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

/// <summary>Current Wi-Fi trusted status change button is clicked.</summary>
public sealed class CurrentWifiTrustedClicked : IBaseEvent
{
}
