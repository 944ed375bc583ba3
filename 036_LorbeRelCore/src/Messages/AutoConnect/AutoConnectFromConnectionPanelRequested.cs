namespace LorbeRel.Core.Messages.AutoConnect;

using LorbeRel.Core.Models.Servers;

/// <summary>
/// Reason stays null until assigned; both properties can be changed later.
/// </summary>
public sealed class AutoConnectFromConnectionPanelRequested : BrareVan.Communication.InProcess.IBaseEvent
{
    public string Reason { get; set; }

    public VpnServerQuery Query { get; set; }
}
