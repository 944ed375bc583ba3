namespace LorbeRel.Core.Messages.AutoConnect;

using BrareVan.Communication.InProcess;

/// <summary>Current Wi-Fi trusted status change button is clicked.</summary>
public sealed class CurrentWifiTrustedClicked : IBaseEvent
{
}
