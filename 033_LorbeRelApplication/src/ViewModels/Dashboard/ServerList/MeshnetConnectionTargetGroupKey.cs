/*
 * Group key whose only state is a settable translation key used as a title.
 */
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList;

public class MeshnetConnectionTargetGroupKey : IConnectionTargetGroupKey
{
    public TranslationKeys Title { get; set; }
}
