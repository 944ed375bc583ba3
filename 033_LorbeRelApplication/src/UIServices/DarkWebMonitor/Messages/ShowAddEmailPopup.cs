using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.UIServices.DarkWebMonitor.Messages;

/// <summary>
/// Asks DarkWebMonitorPopupHandler to open the add-email popup.
/// </summary>
public struct ShowAddEmailPopup : IBaseEvent
{
}
