/*
 * Server-list grouping key whose value equality makes instances with equal titles group together.
 */
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Grouping;

public record CommonSideGroup : IConnectionTargetGroupKey
{
    /// <summary>
    /// Settable, so changing it also changes equality and hash code.
    /// </summary>
    public TranslationKeys Title { get; set; } = TranslationKeys.ServerListServers;
}
