/*
 * Record key for grouping connection targets, with a translation-key title (default None) and an
 * automation id (default empty).
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Grouping
{
    public record CommonSideGroup : IConnectionTargetGroupKey
    {
        public TranslationKeys Title { get; set; } = TranslationKeys.None;

        public string AutomationId { get; init; } = "";
    }
}
