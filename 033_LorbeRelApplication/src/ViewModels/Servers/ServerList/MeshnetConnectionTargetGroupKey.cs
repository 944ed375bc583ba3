/*
 * Meshnet group key whose only content is a settable translation key used as its title.
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class MeshnetConnectionTargetGroupKey : IConnectionTargetGroupKey
{
    public TranslationKeys Title { get; set; }
}
