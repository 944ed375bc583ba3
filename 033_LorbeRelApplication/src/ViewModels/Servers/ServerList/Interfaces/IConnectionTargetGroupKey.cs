/*
 * Group header key whose settable Title is a TranslationKeys value, not literal text.
 */
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

public interface IConnectionTargetGroupKey
{
    TranslationKeys Title { get; set; }
}
