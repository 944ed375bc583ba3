namespace LorbeRel.Core.Messages.AutoConnect;

using BrareVan.Communication.InProcess;

/// <summary>Current Wi-Fi untrusted status change button is clicked.</summary>
public sealed class CurrentWifiUntrustedClicked : IBaseEvent
{
}
