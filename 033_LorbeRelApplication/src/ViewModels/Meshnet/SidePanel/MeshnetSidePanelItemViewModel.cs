/*
 * Base for meshnet side panel entries that turns off the inherited side panel actions. The
 * more-options button reports disabled, More does nothing, and Connect completes at once unless a
 * subclass overrides it.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Meshnet.SidePanel;

public class MeshnetSidePanelItemViewModel : SidePanelItemViewModel
{
    public MeshnetSidePanelItemViewModel(SidePanelGroupDescriptor group, string name)
        : base(group,name)
    {
    }
    
    public MeshnetSidePanelItemViewModel(SidePanelGroupDescriptor group, TranslationKeys translationKey, ITranslationProvider translationProvider)
        : base(group, translationKey, translationProvider)
    {
    }

    public override bool MoreOptionsButtonEnabled => false;

    public override void More(object selected)
    {
    }

    public override Task Connect()
    {
        return Task.CompletedTask;
    }
}
