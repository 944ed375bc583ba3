using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;

/// <summary>
/// Requests to Close Servers Popup.
/// </summary>
public class CloseServersPopup : IBaseEvent
{
}
