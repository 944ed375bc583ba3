/*
 * Mutable in-process event struct carrying an email from its constructor.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.DarkWebMonitor;

public struct ShowDarkWebMonitorTabsScreen(string email) : IBaseEvent
{
    public string Email { get; set; } = email;
}
