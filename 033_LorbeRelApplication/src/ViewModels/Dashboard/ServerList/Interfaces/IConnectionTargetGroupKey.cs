/*
 * Contract for a group key whose title is a settable translation key.
 */
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces
{
    public interface IConnectionTargetGroupKey
    {
        TranslationKeys Title { get; set; }

    }
}
